/*
 * Builds MainMenuScene's object tree through Put and Engine.SceneObject, and Scenes.Build finds
 * the method by that name. It places the carousel, the mini icons and the button bar, then the
 * score, reward and popup groups, the tutorial and two animation controllers. The inner objects of
 * the popups and the tutorial are switched off, so they start hidden and their buttons cannot be
 * touched.
 */
using Torvotor.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void MainMenuScene()
        {
            Put<MainMenuGUIController>("MainMenu");

            // The carousel (Rows is the list's first child) and the mini icons beside it.
            Put<MenuButtonsController>("Menu/ArcList");
            Put<ArcHorizontalSliderList>("Menu/ArcList");
            // Each of the seven carousel items sits at Rows/ITEM/ITEM, a child named like its
            // parent, so a tap on Game uses "Menu/ArcList/Rows/Game/Game".
            foreach (string item in new[] { "Game", "Scores", "Multiplayer", "Settings", "Shop", "MoreApps", "Tracks" })
            {
                Put<GUIButton>("Menu/ArcList/Rows/" + item + "/" + item);
                Put<MenuItemController>("Menu/ArcList/Rows/" + item + "/" + item);
            }
            Put<MiniIconsController>("Menu/MiniIcons");
            Put<MiniIconsBehaviour>("Menu/MiniIcons");
            // The mini icons cover six items: all the carousel items except Multiplayer.
            foreach (string item in new[] { "Game", "Scores", "Settings", "Shop", "MoreApps", "Tracks" })
            {
                Put<GUIButton>("Menu/MiniIcons/" + item);
                Put<MiniIconController>("Menu/MiniIcons/" + item);
            }

            // The button bar (seven MenuButtons with their particles) under the arc carousel
            Put<ButtonsBehaviour>("Menu/Bar");
            foreach (string item in new[] { "Game", "Scores", "Multiplayer", "Settings", "Shop", "MoreApps", "Tracks" })
            {
                Put<GUIButton>("Menu/Bar/" + item);
                Put<MenuButton>("Menu/Bar/" + item);
                // Each bar button also has a Particles child that holds its scaler.
                Put<MenuParticlesScaler>("Menu/Bar/" + item + "/Particles");
            }

            Put<GUIButton>("MyScore");
            Put<MyScoreController>("MyScore");
            Put<Text>("MyScore/Canvas/Text");

            // Free notes: watch an ad (0), our other apps (1), daily reward (2).
            Put<RewardAds>("RewardAds");
            Put<GUIButton>("RewardAds/WatchAd");
            Put<GUIButton>("RewardAds/OtherApps");
            Put<GUIButton>("RewardAds/DailyReward");

            // Popups, scaled down together when a banner shows.
            Put<PopupScaler>("Popups");
            Put<NewAppPopup>("Popups/NewAppPopup");
            // Going up from List hides FullScreenPopup, and the BackCollider on the next line is
            // hidden too.
            Put<VerticalSliderList>("Popups/NewAppPopup/FullScreenPopup/List").transform.parent.gameObject.SetActive(false);
            Put<GUIButton>("Popups/NewAppPopup/BackCollider").gameObject.SetActive(false);
            Put<InfoPopup>("Popups/InfoPopup");
            Put<Text>("Popups/InfoPopup/InfoPopup/Canvas/Info");
            // Going up from OKButton hides Popups/InfoPopup/InfoPopup, which also holds the Info
            // text placed just above.
            Put<GUIButton>("Popups/InfoPopup/InfoPopup/OKButton").transform.parent.gameObject.SetActive(false);
            Put<RateUsPopup>("Popups/RateUsPopup");
            foreach (string button in new[] { "YesButton", "NoButton", "AgainButton", "BackCollider" })
                Put<GUIButton>("Popups/RateUsPopup/RateUsPopup/" + button);
            // The four RateUs buttons stay inactive in the hierarchy until this object is shown.
            Engine.SceneObject("Popups/RateUsPopup/RateUsPopup").SetActive(false);

            Put<TutorialController>("TutorialController");
            foreach (string button in new[] { "Next", "Previous", "Skip" })
                Put<GUIButton>("TutorialController/Tutorial/" + button);
            Put<DrawPointer>("TutorialController/Tutorial/Pointer");
            Put<Text>("TutorialController/Tutorial/Pointer/Canvas/Description");
            Engine.SceneObject("TutorialController/Tutorial").SetActive(false);

            Put<CupAnimationController>("Cup");
            Put<CirclesAnimationController>("Circles");
        }
    }
}
