// Engine stand-in: Unity's WWW (file:// and this machine only; any other host answers with an error, as a phone with no network does)
// and AndroidJavaClass/AndroidJavaObject (dispatching by reflection to Java-class stand-ins registered by name).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Performs each WWW request synchronously inside the constructor, whereas Unity downloads in
    /// the background; it reads only file and loopback URLs and reports any other host as
    /// unreachable, and isDone turns true one frame later however long the request took.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly int startFrame;
        byte[] data = new byte[0];

        public WWW(string url)
        {
            this.url = url;
            startFrame = Time.frameCount;
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile) data = File.ReadAllBytes(uri.LocalPath);
                else if (uri.IsLoopback)
                {
                    using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
                    {
                        HttpResponseMessage response = client.GetAsync(uri).GetAwaiter().GetResult();
                        data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                        if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                else error = "Cannot resolve destination host";
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return Time.frameCount > startFrame; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public override bool keepWaiting { get { return !isDone; } }
        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2) { name = url };
                t.LoadImage(data);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (tex != null) tex.LoadImage(data);
        }

        public void Dispose() { }
    }

    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Func<object>> standIns = new Dictionary<string, Func<object>>();
        static readonly Dictionary<string, object> statics = new Dictionary<string, object>();

        /// <summary>Registers the stand-in for a Java class: an object whose members answer the Java calls by name.</summary>
        public static void Register(string className, Func<object> create)
        {
            standIns[className] = create;
            statics.Remove(className);
        }

        internal object target;

        internal AndroidJavaObject(object target) { this.target = target; }

        public AndroidJavaObject(string className, params object[] args)
        {
            target = StaticTarget(className);
        }

        protected static object StaticTarget(string className)
        {
            object t;
            if (statics.TryGetValue(className, out t)) return t;
            Func<object> create;
            if (!standIns.TryGetValue(className, out create)) throw new InvalidOperationException("java.lang.ClassNotFoundException: " + className);
            statics[className] = t = create();
            return t;
        }

        object Dispatch(string name, object[] args)
        {
            if (target == null) return null;
            Type type = target.GetType();
            MethodInfo m = type.GetMethods().FirstOrDefault(x => x.Name == name && x.GetParameters().Length == (args ?? new object[0]).Length);
            if (m != null)
            {
                try { return m.Invoke(target, args); }
                catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            }
            PropertyInfo p = type.GetProperty(name);
            if (p != null) return p.GetValue(target);
            FieldInfo f = type.GetField(name);
            if (f != null) return f.GetValue(target);
            // Failures surface here as InvalidOperationException, not as Unity's
            // AndroidJavaException.
            throw new InvalidOperationException("java.lang.NoSuchMethodError: " + type.Name + "." + name);
        }

        static T Convert<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)(value == null ? null : value as AndroidJavaObject ?? new AndroidJavaObject(value));
            if (value == null) return default(T);
            return (T)value;
        }

        public void Call(string methodName, params object[] args) { Dispatch(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Convert<T>(Dispatch(methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Dispatch(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(Dispatch(methodName, args)); }
        public T Get<T>(string fieldName) { return Convert<T>(Dispatch(fieldName, null)); }
        public T GetStatic<T>(string fieldName) { return Convert<T>(Dispatch(fieldName, null)); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(StaticTarget(className)) { }
    }

    /// <summary>The Java side's way to a GameObject (com.unity3d.player.UnityPlayer.UnitySendMessage): queued, delivered at the next frame.</summary>
    public static class UnityPlayer
    {
        static readonly Queue<string[]> messages = new Queue<string[]>();

        public static void UnitySendMessage(string gameObject, string methodName, string message)
        {
            messages.Enqueue(new[] { gameObject, methodName, message });
        }

        internal static void Deliver()
        {
            for (int n = messages.Count; n > 0; n--)
            {
                string[] m = messages.Dequeue();
                GameObject go = Engine.FindPath(m[0], true);
                if (go == null) Debug.LogWarning("SendMessage: object " + m[0] + " not found!");
                else go.SendMessage(m[1], m[2]);
            }
        }

        internal static void Reset() { messages.Clear(); }
    }
}
