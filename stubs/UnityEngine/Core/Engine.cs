// Engine stand-in: the player loop Unity runs (frames, Start/Update, coroutines, destroys, scene loads), stepped by the host.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Tuple<Object, float>> destroyQueue = new List<Tuple<Object, float>>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        static string pendingScene;
        static AsyncOperation pendingOperation;

        /// <summary>Where the engine's lines go (Debug.Log, [audio], [scene], ...).</summary>
        public static Action<string> Output = Console.WriteLine;

        /// <summary>Builds a scene by name: the host's scene table.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Exceptions raised inside the scripts' messages and coroutines (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static bool QuitRequested { get; internal set; }

        internal static bool Deferring;

        internal sealed class Invocation
        {
            internal readonly MonoBehaviour target;
            internal readonly string method;
            internal float at;
            internal readonly float repeat;
            internal Invocation(MonoBehaviour target, string method, float at, float repeat)
            {
                this.target = target; this.method = method; this.at = at; this.repeat = repeat;
            }
        }

        /// <summary>Forgets every object and timer: a fresh start, as when the game is launched.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear(); startQueue.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear(); operations.Clear();
            Exceptions.Clear();
            pendingScene = null; pendingOperation = null; QuitRequested = false;
            Deferring = false;
            Time.Reset();
            Input.Reset();
            Resources.Reset();
            UnityPlayer.Reset();
            SceneManagement.SceneManager.activeScene = "";
        }

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.isAsset && !g.destroyed).ToList(); }

        public static IEnumerable<GameObject> Roots() { return objects.Where(g => !g.isAsset && !g.destroyed && g.transform.parent == null).ToList(); }

        internal static void QueueStart(MonoBehaviour b) { if (!startQueue.Contains(b)) startQueue.Add(b); }

        /// <summary>The object at a path from a root (or, for a bare name, anywhere), without creating it.</summary>
        public static GameObject FindPath(string path, bool anywhere)
        {
            string[] parts = path.Trim('/').Split('/');
            if (anywhere)
            {
                return SceneObjects().FirstOrDefault(g => g.name == parts[0] && g.activeInHierarchy)
                    ?? SceneObjects().FirstOrDefault(g => g.name == parts[0]);
            }
            foreach (GameObject root in Roots().Where(r => r.name == parts[0]).OrderBy(r => r.activeInHierarchy ? 0 : 1))
            {
                Transform t = root.transform;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.children.FirstOrDefault(c => c.gameObject.name == parts[i]);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
            return path;
        }

        /// <summary>The scene object at a path, made (with its parents) if it is not there: what a scene table places.</summary>
        public static GameObject SceneObject(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            GameObject root = Roots().FirstOrDefault(r => r.name == parts[0]) ?? new GameObject(parts[0], false, true);
            Transform t = root.transform;
            for (int i = 1; i < parts.Length; i++)
            {
                Transform next = t.children.FirstOrDefault(c => c.gameObject.name == parts[i]);
                if (next == null)
                {
                    next = new GameObject(parts[i], false, true).transform;
                    next.SetParent(t, false);
                }
                t = next;
            }
            return t.gameObject;
        }

        internal static GameObject CreatePlaceholder(string name, Transform parent)
        {
            bool asset = parent != null && parent.gameObject.isAsset;
            GameObject go = new GameObject(name, asset, true);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        #region Scenes
        internal static void RequestScene(string name, AsyncOperation op)
        {
            pendingScene = name;
            pendingOperation = op;
        }

        /// <summary>Destroys every root not kept by DontDestroyOnLoad and builds the named scene from the scene table.</summary>
        public static void LoadSceneNow(string name)
        {
            foreach (GameObject root in Roots()) if (!root.keptOnLoad) DestroyNow(root);
            coroutines.RemoveAll(c => c.owner.destroyed);
            SceneManagement.SceneManager.activeScene = name;
            Output("[scene] " + name);
            var before = new HashSet<GameObject>(objects);
            Deferring = true;
            try
            {
                // Each load here first adds an orthographic Main Camera (size 5, at z = -10) and
                // then the host's scene table. In Unity, a scene holds only the objects that its
                // scene asset saves.
                GameObject cam = new GameObject("Main Camera");
                cam.tag = "MainCamera";
                Camera c = cam.AddComponent<Camera>();
                c.orthographic = true;
                c.orthographicSize = 5;
                cam.transform.position = new Vector3(0, 0, -10);
                if (SceneBuilder != null) SceneBuilder(name);
            }
            finally
            {
                Deferring = false;
            }
            foreach (GameObject go in objects.Where(g => !before.Contains(g) && !g.isAsset && g.transform.parent == null).ToList())
            {
                go.ActivateTree(true);
            }
        }
        #endregion

        #region Frames
        /// <summary>One frame: Start, Update, Invoke, coroutines, LateUpdate, end of frame, destroys, a pending scene load.</summary>
        public static void Step()
        {
            Time.Advance();
            foreach (AsyncOperation op in operations.ToList()) op.Tick();
            UnityPlayer.Deliver();
            RunStarts();
            foreach (MonoBehaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled && !b.destroyed) Messages.Invoke(b, "Update");
            foreach (Invocation inv in invokes.Where(i => i.at <= Time.time + 1e-5f).ToList())
            {
                if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
                if (!inv.target.destroyed && inv.target.gameObject.activeInHierarchy) Messages.Invoke(inv.target, inv.method);
            }
            RunCoroutines(false);
            foreach (MonoBehaviour b in Behaviours()) if (b.started && b.isActiveAndEnabled && !b.destroyed) Messages.Invoke(b, "LateUpdate");
            RunCoroutines(true);
            // Queued destroys run here after LateUpdate and after end-of-frame coroutines. Unity
            // carries out Destroy after the current Update loop and before rendering, so before
            // WaitForEndOfFrame resumes.
            foreach (var d in destroyQueue.Where(d => d.Item2 <= Time.time + 1e-5f).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.Item1);
            }
            Input.EndFrame();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                AsyncOperation op = pendingOperation;
                pendingScene = null;
                pendingOperation = null;
                LoadSceneNow(scene);
                if (op != null) op.Complete();
            }
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                MonoBehaviour[] batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour b in batch) b.RunStart();
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.Finish(); continue; }
                if (c.Ready(endOfFrame)) c.Step();
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.Where(g => !g.isAsset && !g.destroyed && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        internal static void ScheduleDestroy(Object obj, float at) { destroyQueue.Add(Tuple.Create(obj, at)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                // Destroying a Transform here destroys its whole GameObject, unlike Unity, which
                // refuses to destroy a Transform component and logs an error.
                if (comp is Transform) { DestroyNow(comp.gameObject); return; }
                DestroyComponent(comp);
                comp.gameObject.components.Remove(comp);
                return;
            }
            obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null && !b.destroyed)
            {
                b.Deactivate();
                if (b.awoken) Messages.Invoke(b, "OnDestroy");
                invokes.RemoveAll(i => i.target == (object)b);
            }
            c.destroyed = true;
        }
        #endregion

        /// <summary>Marks an object the scene supply built in full (a prefab part): lookups on it no longer add what is missing.</summary>
        public static void Complete(GameObject go) { go.lenient = false; }
    }
}
