// Engine stand-in: Unity's runtime services (Time, Input, Screen, Application, Debug, PlayerPrefs, Resources, scenes, analytics).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 1f / 30f;
        static int frames;
        public static float time { get { return frames * Step; } }
        /// <summary>
        /// A fixed 1/30 s per frame, while Unity measures the real time the last frame took.
        /// </summary>
        public static float deltaTime { get { return Step; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get { return frames; } }
        internal static void Advance() { frames++; }
        internal static void Reset() { frames = 0; }
    }

    public static class AudioSettings
    {
        public static double dspTime { get { return Time.frameCount / 30.0; } }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319 }

    public static class Input
    {
        static readonly HashSet<KeyCode> sent = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>The host sends a key: it is down in the next frame.</summary>
        public static void SendKey(KeyCode key) { sent.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static Vector3 mousePosition { get; set; }

        internal static void EndFrame()
        {
            down.Clear();
            down.UnionWith(sent);
            sent.Clear();
        }

        internal static void Reset() { sent.Clear(); down.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1280 x 720, while Unity reports the real screen or window.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        static string dataPath;

        /// <summary>Where saved progress lives; the host sets it.</summary>
        public static string persistentDataPath
        {
            get { return dataPath ?? (dataPath = Path.Combine(Path.GetTempPath(), "piano-data")); }
            set { dataPath = value; PlayerPrefs.Reload(); }
        }

        /// <summary>
        /// Always Android, while Unity reports the platform it runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string loadedLevelName { get { return SceneManagement.SceneManager.activeScene; } }

        /// <summary>
        /// Only writes a line, while Unity opens the URL.
        /// </summary>
        public static void OpenURL(string url) { Engine.Output("[url] " + url); }

        public static void Quit()
        {
            Engine.QuitRequested = true;
            Engine.Output("[quit]");
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            AsyncOperation op = new AsyncOperation(0.2f);
            op.sceneName = name;
            return op;
        }

    }

    public class AsyncOperation : YieldInstruction
    {
        readonly float perFrame;
        internal string sceneName;
        bool complete;

        internal AsyncOperation(float perFrame)
        {
            this.perFrame = perFrame;
            Engine.operations.Add(this);
        }

        public float progress { get; private set; }
        public bool isDone { get { return complete; } }
        public bool allowSceneActivation { get; set; } = true;

        // Progress grows each frame; a scene is loaded at the end of the frame after it reaches 1.
        internal void Tick()
        {
            if (complete) return;
            if (progress >= 1f)
            {
                if (sceneName == null) Complete();
                else if (allowSceneActivation) { Engine.operations.Remove(this); Engine.RequestScene(sceneName, this); }
                return;
            }
            // Progress climbs all the way to 1 even when allowSceneActivation is false, while
            // Unity holds it at 0.9 until activation is allowed.
            progress = Mathf.Min(1f, progress + perFrame);
        }

        internal void Complete()
        {
            progress = 1f;
            complete = true;
            Engine.operations.Remove(this);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Output(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Engine.Output("[warning] " + message); }
        public static void LogError(object message) { Engine.Output("[error] " + message); }

        public static void LogException(Exception e)
        {
            Engine.Exceptions.Add(e);
            Engine.Output("[exception] " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }
    }

    // Saved to a file under Application.persistentDataPath at each change, so progress survives a restart.
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        static void Set(string key, object value)
        {
            // Each change is written to the file at once, while Unity keeps changes in memory
            // until Save or quit.
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? (float)e.GetDouble() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }



        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
    }

    // Data assets read src/Assets/Resources/<path>.*; a component type answers with a prefab holding it.
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>The folder that holds the game's Resources (copied beside the program).</summary>
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void Reset() { loaded.Clear(); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object found;
            if (loaded.TryGetValue(key, out found) && found) return found;
            found = LoadNew(path, type);
            if (found != null) loaded[key] = found;
            return found;
        }

        static Object LoadNew(string path, Type type)
        {
            string name = path.Split('/').Last();
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string dir = Path.GetDirectoryName(Path.Combine(Root, path));
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault(f => !f.EndsWith(".meta")) : null;
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = name };
                if (type == typeof(TextAsset)) return null;
                type = typeof(GameObject);
            }
            // A missing asset asked for as a GameObject or component never gives null here: an
            // empty prefab is made instead. Unity returns null.
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = new GameObject(name, true, true);
                if (type == typeof(GameObject)) return prefab;
                return type == typeof(Transform) ? prefab.transform : prefab.GetComponent(type);
            }
            return Serialization.Placeholder(type, name, true);
        }

        /// <summary>
        /// This stub always returns an empty array, while Unity loads every matching asset in the
        /// folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(1f); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string activeScene = "";

        public static Scene GetActiveScene() { return new Scene { name = activeScene }; }

        public static void LoadScene(string name) { Engine.RequestScene(name, null); }


    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)) + "}";
            Engine.Output("[analytics] " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope { Today, Week, AllTime }
}
