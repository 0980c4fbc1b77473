/*
 * Builds GooglePlayDemoScene: a raw image, a message text, and AndroidController together with
 * Controller on Canvas.
 */
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void GooglePlayDemoScene()
        {
            Put<RawImage>("Canvas/Img/Image");
            Put<Text>("Message");
            Put<AndroidController>("Canvas");
            Put<Controller>("Canvas");
        }
    }
}
