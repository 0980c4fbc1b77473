/*
 * Builds LoadingScene from its controller, the loading bar and the progress text under Canvas.
 */
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void LoadingScene()
        {
            Put<LoadingSceneController>("LoadingScene");
            Put<BarScript>("LoadingBar");
            Put<Text>("Canvas/Progress");
        }
    }
}
