/*
 * Builds ShopScene: the product model, two horizontal arc lists each with a bare ListButton
 * object, a song-list popup, an info popup, the score display, a tutorial, and the shop GUI
 * controller placed last. The popups, the tutorial and the back collider start inactive.
 */
using Torvotor.GUI;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void ShopScene()
        {
            Put<ShopModel>("GUI/ShopModel");
            Put<ArcHorizontalSliderList>("UI/PortraitLandscapeView/Landscape/ListHorizontalObject");
            // SceneObject here only makes sure the ListButton object exists; no component is put
            // on it.
            Engine.SceneObject("UI/PortraitLandscapeView/Landscape/ListHorizontalObject/ListButton");
            Put<ArcHorizontalSliderList>("UI/PortraitLandscapeView/Landscape/SongListHorizontalObject");
            Engine.SceneObject("UI/PortraitLandscapeView/Landscape/SongListHorizontalObject/ListButton");
            Put<SongListFullScreenPopup>("UI/SongListFullScreenPopup");
            Engine.SceneObject("UI/SongListFullScreenPopup/FullScreenPopup").SetActive(false);
            Put<InfoPopup>("InfoPopup");
            Engine.SceneObject("InfoPopup/InfoPopup").SetActive(false);
            Put<MyScoreController>("MyScore");
            Put<TutorialController>("Tutorial");
            Engine.SceneObject("Tutorial/Tutorial").SetActive(false);
            // The back collider is made and left inactive.
            Engine.SceneObject("GUI/BackCollider").SetActive(false);
            Put<ShopGUIController>("GUI/GUIController");
        }
    }
}
