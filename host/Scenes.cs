// The scene table: for each scene, the project's components it holds and the object path each sits on,
// read from the scripts' own lookups. No scene files exist; nothing else (positions, sizes, art) is placed.
// Each scene is a method named after it, in host/Scenes/<Scene>.cs.
using System.Reflection;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        public static void Build(string scene)
        {
            MethodInfo build = typeof(Scenes).GetMethod(scene, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
            if (build != null) build.Invoke(null, null);
            else Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
        }

        /// <summary>Places a component on the object at a path (made if it is not there), switched on or off.</summary>
        static T Put<T>(string path, bool enabled = true) where T : Component
        {
            T c = Engine.SceneObject(path).AddComponent<T>();
            if (!enabled && c is Behaviour b) b.enabled = false;
            return c;
        }
    }
}
