// The scene table: for each scene, the project's components it holds and the object path each sits on,
// read from the scripts' own lookups. No scene files exist; nothing else (positions, sizes, art) is placed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        static readonly Dictionary<string, Action> table = new Dictionary<string, Action>
        {
            ["LoadingScene"] = () =>
            {
                Put<LoadingSceneController>("LoadingScene");
                Put<BarScript>("LoadingBar");
                Put<Text>("Canvas/Progress");
            },
            ["MainMenuScene"] = () => { },
            ["GooglePlayDemoScene"] = () =>
            {
                Put<RawImage>("Canvas/Img/Image");
                Put<Text>("Message");
                Put<AndroidController>("Canvas");
                Put<Controller>("Canvas");
            },
        };

        public static void Build(string scene)
        {
            Action build;
            if (table.TryGetValue(scene, out build)) build();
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
