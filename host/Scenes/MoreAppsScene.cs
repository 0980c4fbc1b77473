/*
 * Builds MoreAppsScene: a preloader, the apps slider list with an empty Items child, the default
 * apps read from a text resource, and the back button, GUI and controller on MoreAppsGUI.
 */
using System;
using System.Linq;
using Torvotor.GUI;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void MoreAppsScene()
        {
            Put<PreloaderController>("Preloader");
            Put<ArcHorizontalSliderList>("AppsList");
            Engine.SceneObject("AppsList/Items");
            // Each non-empty line, with its trailing \r removed, is split on tabs; the third field
            // names a sprite under MoreAppsScene/, and a line with fewer than three fields throws
            // IndexOutOfRangeException.
            Put<DefaultApps>("DefaultApps").Apps = Resources.Load<TextAsset>("MoreAppsScene/DefaultApps").text
                .Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r').Split('\t'))
                .Select(f => new SimpleAppInfo(f[0], f[1], Resources.Load<Sprite>("MoreAppsScene/" + f[2]))).ToArray();
            Put<GUIButton>("MoreAppsGUI/BackButton");
            Put<MoreAppsGUI>("MoreAppsGUI");
            Put<MoreAppsController>("MoreAppsGUI");
        }
    }
}
