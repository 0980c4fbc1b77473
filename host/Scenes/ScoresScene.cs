/*
 * Builds ScoresScene: the main buttons, rank, statistics and popup lists under UI/ListObject,
 * achievements, the score and back buttons, the GPS icon, an info popup and a tutorial. One rank
 * sprite array is loaded first and shared by RankController and the rank popup. Popups,
 * achievements and the tutorial start inactive, and the two scene controllers are placed last.
 */
using System;
using System.Linq;
using TouchScript.Gestures;
using Torvotor.GUI;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void ScoresScene()
        {
            // Enum.GetNames lists names in ascending value order, so ranks[0] is Ranks/NEMO (value
            // 1) and ranks[9] is Ranks/NEW_GENIUS (value 10): a rank's sprite sits at its value
            // minus one.
            Sprite[] ranks = Enum.GetNames(typeof(GameState.Ranks)).Select(r => Resources.Load<Sprite>("Ranks/" + r)).ToArray();

            const string main = "UI/ListObject/MainButtonsObject/MainButtons/";
            Put<MainButtonsBehaviour>("UI/ListObject/MainButtonsObject");
            Engine.SceneObject(main + "Background");
            // Each of the four buttons gets a sprite on its holder object, and a sprite plus a
            // GUIButton on the inner button object.
            foreach (string button in new[] { "Statistics", "MyResult", "Ranking", "Achievement" })
            {
                Put<SpriteRenderer>(main + button + "ButtonObject");
                Put<SpriteRenderer>(main + button + "ButtonObject/" + button + "Button");
                Put<GUIButton>(main + button + "ButtonObject/" + button + "Button");
            }
            Put<RankController>("UI/ListObject/Panel/Panels").rankTable = ranks;
            Put<StatisticsController>("UI/ListObject");

            Put<RankListFullScreenPopup>("UI/ListObject/Rank").Icons = ranks;
            Put<RankDoubleListFullScreenPopup>("UI/ListObject/Ranking");
            Put<MyResutlListFullScreenPopup>("UI/ListObject/MyResults");
            // The three full-screen popups are placed active but have their inner FullScreenPopup
            // object hidden.
            foreach (string popup in new[] { "Rank", "Ranking", "MyResults" })
                Engine.SceneObject("UI/ListObject/" + popup + "/FullScreenPopup").SetActive(false);

            Put<AchievementsController>("UI/ListObject/Achievements");
            Engine.SceneObject("UI/ListObject/Achievements").SetActive(false);

            Put<MyScoreController>("UI/ListObject/Buttons/MyScore");
            Put<GUIButton>("UI/ListObject/Buttons/BackButton");
            Put<GPSIcon>("UI/ListObject/Buttons/GPSIcon");
            // The GPS icon starts with its sprite not shown and its collider added switched off.
            Put<SpriteRenderer>("UI/ListObject/Buttons/GPSIcon").enabled = false;
            Put<BoxCollider2D>("UI/ListObject/Buttons/GPSIcon", false);
            Put<ReleaseGesture>("UI/ListObject/Buttons/GPSIcon");

            Put<InfoPopup>("InfoPopup");
            Engine.SceneObject("InfoPopup/InfoPopup").SetActive(false);
            Put<TutorialController>("Tutorial");
            Put<DrawPointer>("Tutorial/Tutorial/Pointer");
            // The tutorial's inner object is hidden, and its pointer with it, while
            // TutorialController stays on the active parent.
            Engine.SceneObject("Tutorial/Tutorial").SetActive(false);

            Put<ScoreGUIControllerNew>("UI");
            Put<ScoresSceneController>("ScoresScene");
        }
    }
}
