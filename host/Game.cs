// The host: does Unity's part. Starts the game at LoadingScene, steps frames, feeds touches and keys, prints what happens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using TouchScript;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Drives the game in place of Unity's player loop. The constructor resets the engine and the
    /// scripts' statics and hooks output. Start loads the first scene, and Run turns each text
    /// command into touches, keys, field edits or reflective calls. Each command is followed by
    /// frames so the game reacts before the next command.
    /// </summary>
    public class Game
    {
        /// <summary>
        /// Most commands end with this many seconds of frames, so the effects their input starts
        /// can play out first; Frames turns the seconds into a step count.
        /// </summary>
        const float SettleSeconds = 0.5f;

        /// <summary>Every line printed since the start.</summary>
        public readonly List<string> Lines = new List<string>();

        /// <summary>
        /// Optional echo of each printed line; when it is null, lines are only kept in Lines.
        /// </summary>
        readonly Action<string> print;

        /// <summary>
        /// Each construction starts the game afresh in this process: Statics.Reset takes its
        /// snapshot the first time and restores it every later time. dataDir is made absolute
        /// against the current directory before it becomes persistentDataPath.
        /// </summary>
        public Game(string dataDir, Action<string> print = null)
        {
            this.print = print;
            Engine.Reset();
            // The callback stores the opponent's message handler in the static Peer, which the
            // "peer" command calls.
            GooglePlay.MainActivity.Register(peer => Peer = peer);
            Statics.Reset();
            Engine.Output = Print;
            Engine.SceneBuilder = Scenes.Build;
            // Unsubscribing first keeps this instance's OnText subscribed only once.
            Text.TextChanged -= OnText;
            Text.TextChanged += OnText;
            Application.persistentDataPath = Path.GetFullPath(dataDir);
        }

        public bool Quit { get { return Engine.QuitRequested; } }

        public string Scene { get { return Application.loadedLevelName; } }

        /// <summary>
        /// Every host and game line passes through here: it is kept in Lines, then handed to the
        /// optional callback.
        /// </summary>
        void Print(string line)
        {
            Lines.Add(line);
            if (print != null) print(line);
        }

        void OnText(Text text)
        {
            // Texts on objects inactive in the hierarchy change silently; an active one prints as
            // "[text] PATH: TEXT".
            if (text.gameObject.activeInHierarchy) Print("[text] " + Engine.PathOf(text.gameObject) + ": " + text.text);
        }

        /// <summary>Starts the game as a phone does: LoadingScene, which loads the main menu.</summary>
        public void Start()
        {
            // The scene is loaded at once, and two seconds of frames run before the first command
            // is read.
            Engine.LoadSceneNow("LoadingScene");
            Frames(2f);
        }

        public void Frames(float seconds)
        {
            // A command always gets at least one step, and the count is rounded to the nearest
            // one. With a step of 0.02 s, SettleSeconds gives 25 steps and Time.Step gives exactly
            // 1. The loop stops early once Quit is true.
            int n = Math.Max(1, (int)Math.Round(seconds / Time.Step));
            for (int i = 0; i < n && !Quit; i++) Engine.Step();
        }

        /// <summary>Runs one host command and the frames it causes.</summary>
        public void Run(string line)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" are ignored, so scripts can hold comments.
            if (line.Length == 0 || line.StartsWith("#")) return;
            // The line splits only at the first space: "tap Main Camera" gives verb "tap" and the
            // whole path "Main Camera".
            string[] words = line.Split(new[] { ' ' }, 2);
            string verb = words[0];
            string rest = words.Length > 1 ? words[1].Trim() : "";
            try
            {
                Dispatch(verb, rest);
            }
            catch (Exception e)
            {
                // An exception from a command is printed as "[host] VERB: message", and the script
                // goes on with the next line.
                Print("[host] " + verb + ": " + e.Message);
            }
        }

        void Dispatch(string verb, string rest)
        {
            switch (verb)
            {
                case "tap":
                    {
                        // The object is looked up before the press because the press and its frame
                        // may deactivate it. In that case the release is skipped instead of
                        // printing "no active object". The single frame between press and release
                        // runs only when the press succeeded.
                        GameObject target = Engine.FindPath(rest, false);
                        if (Touch(rest, TouchInput.Press, "press")) Frames(Time.Step);
                        if (target != null && target.activeInHierarchy) Touch(rest, TouchInput.Release, "release");
                    }
                    Frames(SettleSeconds);
                    break;
                case "press":
                    Touch(rest, TouchInput.Press, "press");
                    Frames(SettleSeconds);
                    break;
                case "release":
                    Touch(rest, TouchInput.Release, "release");
                    Frames(SettleSeconds);
                    break;
                case "hold":
                    {
                        // "hold PATH SECS" takes the last word as the duration. "hold
                        // Menu/Bar/Game 1.5" presses, runs 1.5 s of frames, then releases.
                        string path = Before(rest, out string secs);
                        Touch(path, TouchInput.Press, "press");
                        Frames(Number(secs));
                        Touch(path, TouchInput.Release, "release");
                        Frames(SettleSeconds);
                        break;
                    }
                case "pan":
                    Pan(rest);
                    break;
                case "key":
                    // Key names match KeyCode case-insensitively, so "key escape" sends
                    // KeyCode.Escape; an unknown name throws, and Run prints it.
                    Input.SendKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
                    Frames(SettleSeconds);
                    break;
                case "type":
                    {
                        // If the whole rest names an object, text stays "" and the field is
                        // cleared. Otherwise the last word is the text: "type Popups/Name hello"
                        // sets "hello", so typed text cannot contain spaces.
                        string text = "", path = Engine.FindPath(rest, false) != null ? rest : Before(rest, out text);
                        Required(path).GetComponent<InputField>().text = text;
                        Frames(SettleSeconds);
                        break;
                    }
                case "slide":
                    {
                        string path = Before(rest, out string value);
                        GameObject go = Required(path);
                        // A Slider takes the value if there is one, else a Scrollbar does. With
                        // neither, GetComponent gives null and the assignment throws, which Run
                        // prints.
                        Slider slider = go.GetComponents<Slider>().FirstOrDefault();
                        if (slider != null) slider.value = Number(value);
                        else go.GetComponent<Scrollbar>().value = Number(value);
                        Frames(SettleSeconds);
                        break;
                    }
                case "call":
                    Call(rest);
                    Frames(SettleSeconds);
                    break;
                case "peer":
                    // Peer stays null until the callback registered in the constructor has
                    // received a handler.
                    if (Peer == null) Print("[host] no opponent is connected");
                    else Peer(rest);
                    Frames(SettleSeconds);
                    break;
                case "invitation":
                    GooglePlay.MainActivity.Invitation = true;
                    Frames(SettleSeconds);
                    break;
                case "wait":
                    Frames(Number(rest));
                    break;
                case "show":
                    Show(rest);
                    break;
                case "scene":
                    // This goes through LoadingSceneController.LoadScene, not through
                    // Engine.LoadSceneNow as Start does.
                    LoadingSceneController.LoadScene(rest);
                    Frames(SettleSeconds);
                    break;
                case "quit":
                    // No frames run here; Program's loop stops reading once Quit reports true.
                    Application.Quit();
                    break;
                default:
                    Print("[host] unknown command: " + verb + " (tap, press, release, hold, pan, key, type, slide, call, peer, invitation, wait, show, scene, quit)");
                    break;
            }
        }

        /// <summary>Delivers a message from the multiplayer opponent (set by the Google Play stand-in).</summary>
        public static Action<string> Peer;

        static string Before(string rest, out string last)
        {
            // The split is at the last space, so the path may itself contain spaces. Input without
            // any space throws the usage message.
            int i = rest.LastIndexOf(' ');
            if (i < 0) throw new ArgumentException("expected: PATH VALUE");
            last = rest.Substring(i + 1);
            return rest.Substring(0, i);
        }

        /// <summary>
        /// Invariant culture makes "0.5" parse the same under any machine locale.
        /// </summary>
        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>
        /// Unlike a bare FindPath, a missing object throws, and Run's catch ends the command.
        /// </summary>
        static GameObject Required(string path)
        {
            GameObject go = Engine.FindPath(path, false);
            if (go == null) throw new ArgumentException("no object at " + path);
            return go;
        }

        /// <summary>
        /// Returns false and prints the reason when the object is missing, inactive in the
        /// hierarchy, or the touch function reports nothing there; tap uses the result to decide on
        /// its frame.
        /// </summary>
        bool Touch(string path, Func<GameObject, bool> touch, string what)
        {
            GameObject go = Engine.FindPath(path, false);
            if (go == null || !go.activeInHierarchy)
            {
                Print("[host] no active object at " + path);
                return false;
            }
            if (!touch(go))
            {
                Print("[host] nothing to " + what + " at " + path);
                return false;
            }
            return true;
        }

        void Pan(string rest)
        {
            // "pan PATH DX DY" takes the last two words as the deltas; the words before them are
            // rejoined with spaces into the path.
            string[] parts = rest.Split(' ');
            if (parts.Length < 3) throw new ArgumentException("expected: pan PATH DX DY");
            string path = string.Join(" ", parts.Take(parts.Length - 2));
            Vector3 delta = new Vector3(Number(parts[parts.Length - 2]), Number(parts[parts.Length - 1]), 0);
            GameObject go = Engine.FindPath(path, false);
            // The pan starts at the object's own position; a missing object, an inactive one or a
            // refused PanStart all give the same message.
            if (go == null || !go.activeInHierarchy || !TouchInput.PanStart(go, go.transform.position))
            {
                Print("[host] nothing to pan at " + path);
                return;
            }
            // The drag is spread over five moves, each after one frame. "pan Menu/ArcList 100 0"
            // moves 20 units in x per move and ends 100 to the right. A final frame, the pan's
            // end, the release and the settle frames follow.
            const int steps = 5;
            Vector3 at = go.transform.position;
            for (int i = 0; i < steps; i++)
            {
                Frames(Time.Step);
                at += delta / steps;
                TouchInput.PanMove(go, at, delta / steps);
            }
            Frames(Time.Step);
            TouchInput.PanEnd(go);
            TouchInput.Release(go);
            Frames(SettleSeconds);
        }

        void Call(string rest)
        {
            string[] parts = rest.Split(' ');
            // The target is the first word holding a dot but no slash, and it must come after at
            // least one path word. For "call UI/Scores ScoresController.Reset" that is word 1, the
            // path is "UI/Scores" and there is no argument.
            int at = Array.FindIndex(parts, p => p.Contains('.') && !p.Contains('/') && parts.Length > 1);
            if (at < 1) throw new ArgumentException("expected: call PATH Component.Method [ARG]");
            string path = string.Join(" ", parts.Take(at));
            string[] target = parts[at].Split('.');
            string arg = parts.Length > at + 1 ? string.Join(" ", parts.Skip(at + 1)) : null;
            GameObject go = Required(path);
            // The component is matched by its short type name, and the first match wins.
            Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == target[0]);
            if (c == null) throw new ArgumentException("no " + target[0] + " on " + path);
            // Non-public methods count too. The method must take one parameter when an argument
            // was given and none otherwise; the first such method found is used.
            MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == target[1] && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) throw new ArgumentException("no " + target[1] + " on " + target[0]);
            object[] args = arg == null ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
            // Exceptions thrown inside the invoked method are unwrapped and logged through
            // Debug.LogException; lookup and conversion errors still reach Run's "[host]" message.
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static object Convert(string arg, Type type)
        {
            // Enums parse case-insensitively, strings pass through unchanged, and anything else
            // converts with invariant culture, so "0.5" becomes the float 0.5.
            if (type.IsEnum) return Enum.Parse(type, arg, true);
            if (type == typeof(string)) return arg;
            return System.Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }

        void Show(string path)
        {
            var sb = new StringBuilder();
            sb.Append("[show] scene " + Scene);
            // An empty path lists every scene root; otherwise only the given object's subtree is
            // listed, and that object must exist.
            IEnumerable<GameObject> roots = path.Length == 0 ? Engine.Roots() : new[] { Required(path) };
            foreach (GameObject root in roots) Describe(root, 1, sb);
            Print(sb.ToString());
        }

        static void Describe(GameObject go, int depth, StringBuilder sb)
        {
            // Each object gets one line, indented two spaces per level, with "+" when the object
            // itself is active and "-" when not. A child under an inactive parent can still show
            // "+".
            sb.AppendLine().Append(new string(' ', depth * 2)).Append(go.activeSelf ? "+ " : "- ").Append(go.name);
            var notes = new List<string>();
            foreach (Component c in go.GetComponents<Component>())
            {
                // Transform is skipped. Every other component shows its type name and its main
                // value: the text, the slider or scrollbar value, the volume, or the sprite name,
                // plus the colour only when it is not white.
                if (c is Transform) continue;
                string note = c.GetType().Name;
                if (c is Text t) note += " \"" + t.text + "\"";
                else if (c is InputField f) note += " \"" + f.text + "\"";
                else if (c is Slider s) note += " " + s.value.ToString(CultureInfo.InvariantCulture);
                else if (c is Scrollbar b) note += " " + b.value.ToString(CultureInfo.InvariantCulture);
                else if (c is AudioSource a) note += " " + a.volume.ToString("0.###", CultureInfo.InvariantCulture);
                else if (c is SpriteRenderer r && r.sprite != null) note += " " + r.sprite.name + (r.color != Color.white ? " " + r.color : "");
                else if (c is Image i) note += (i.sprite != null ? " " + i.sprite.name : "") + (i.color != Color.white ? " " + i.color : "");
                // A component of any type that has a bool IsChecked property also reports it.
                PropertyInfo check = c.GetType().GetProperty("IsChecked");
                if (check != null && check.PropertyType == typeof(bool)) note += " checked=" + check.GetValue(c);
                if (c is Behaviour beh && !beh.enabled) note += " (off)";
                notes.Add(note);
            }
            // For example "    + OKButton  [GUIButton (off)]" is a disabled button at depth 2.
            if (notes.Count > 0) sb.Append("  [").Append(string.Join("; ", notes)).Append("]");
            // Children are walked depth-first, inactive ones included.
            foreach (Transform child in go.transform) Describe(child.gameObject, depth + 1, sb);
        }
    }
}
