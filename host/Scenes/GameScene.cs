/*
 * Builds GameScene's object tree by path. Put adds a component to the object at a path, creating
 * the object when needed, and Engine.SceneObject reaches objects only so they can be hidden.
 * Scenes.Build looks this method up by the scene's name, so the name must stay as it is. Objects
 * switched off here start hidden, and everything placed beneath them is inactive in the hierarchy,
 * so the host's touch commands refuse it until the game activates it.
 */
using GameScene.Camera;
using Piano.Settings;
using TouchScript.Gestures;
using Torvotor.GUI;
using Torvotor.Midi;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void GameScene()
        {
            Prefabs.Metronome();
            Put<GameController>("GameController");
            Put<MidiPlayer>("MidiPlayer");
            Put<GameAds>("GameAds");
            // falling notes: the pool's prefab is a note sprite with its Bullet
            Put<BulletPool>("BulletPool");
            // The Resources Bullet prefab replaces the pooler's pooledObject, and the old object
            // is destroyed at once rather than later.
            GameObject bullet = Resources.Load<Bullet>("Prefabs/Bullet").gameObject;
            bullet.GetComponent<SpriteRenderer>();
            ObjectPooler pooler = Put<ObjectPooler>("BulletPool/Pooler");
            Object.DestroyImmediate(pooler.pooledObject);
            pooler.pooledObject = bullet;
            // Both arrow sprites start inactive.
            Put<SpriteRenderer>("Arrows/Left").gameObject.SetActive(false);
            Put<SpriteRenderer>("Arrows/Right").gameObject.SetActive(false);
            // the big keyboard: KeyboardGenerator makes its keys from "Prefabs/WhitePianoKey"/"Prefabs/BlackPianoKey"
            Put<KeyboardGenerator>("Keyboard");
            // A second Put on the same path adds to the existing Keyboard object rather than
            // making a new one.
            Put<KeyboardBehaviour>("Keyboard");
            Put<CameraController>("Main Camera");

            Put<GameSceneGUIController>("UI");
            // The multiplayer controller sits on UI beside the GUI controller but starts disabled,
            // because Put switches its Behaviour off.
            Put<MPGameController>("UI", false);
            // bars: the progress bar and the keyboard navigation (menu, back, mini keyboard and its arrows)
            Put<SpriteRenderer>("UI/Bars/ProgressBar/BarTexture");
            Put<ReverseBarScript>("UI/Bars/ProgressBar");
            Put<SpriteRenderer>("UI/Bars/keyboardNavigation");
            // Each of the six navigation objects under keyboardNavigation gets its own GUIButton.
            foreach (string b in new[] { "MenuButton", "BackButton", "backward2", "backward", "forward", "forward2" })
                Put<GUIButton>("UI/Bars/keyboardNavigation/" + b);
            Put<MiniKeyboardController>("UI/Bars/keyboardNavigation");
            Put<MiniKeyboardGenerator>("UI/Bars/keyboardNavigation/MiniPiano");
            Put<BoxCollider2D>("UI/Bars/keyboardNavigation/MiniPiano/MiniKeyboard");
            Put<PanGesture>("UI/Bars/keyboardNavigation/MiniPiano/MiniKeyboard");
            Put<MiniKeyboardBehaviour>("UI/Bars/keyboardNavigation/MiniPiano/MiniKeyboard");
            // the left menu (GetComponent on a scene object adds the component it lacks: each item gets its GUIButton, as the NextButton below)
            Put<SpriteRenderer>("UI/Bars/leftMenu/Background");
            foreach (string b in new[] { "folder", "play", "stop", "rec", "shop", "settings" })
                Put<Animation>("UI/Bars/leftMenu/" + b).GetComponent<GUIButton>();
            Put<LeftMenuController>("UI/Bars/leftMenu");
            // scores, song name and time, combo effect, countdown
            Put<ScoresController>("UI/Scores");
            // Both score displays start hidden under the active ScoresController.
            Engine.SceneObject("UI/Scores/MyScore").SetActive(false);
            Engine.SceneObject("UI/Scores/OpponentScore").SetActive(false);
            Put<SongNameGS>("UI/SongName");
            // The Text sits at UI/SongName/SongName/Canvas/SongName, and two parents up is
            // UI/SongName/SongName. That object is hidden while UI/SongName, which holds
            // SongNameGS, stays active.
            Put<Text>("UI/SongName/SongName/Canvas/SongName").transform.parent.parent.gameObject.SetActive(false);
            Put<ComboController>("UI/Combo");
            foreach (string c in new[] { "ComboX2", "ComboX3", "ComboX5", "White_Lines" })
                Put<ParticleSystem>("UI/Combo/ParticleSystem/" + c).gameObject.SetActive(false);
            Engine.SceneObject("UI/Combo/ParticleSystem").SetActive(false);
            Put<CountDownController>("UI/CountDown");
            // the end of a Career song: the score popup and its extra bonus; the multiplayer result
            Put<EndSongPopup>("UI/EndSongPopup").gameObject.SetActive(false);
            foreach (string b in new[] { "repeat", "next", "songList" })
                Put<GUIButton>("UI/EndSongPopup/background/buttons/" + b);
            foreach (string n in new[] { "number4", "number3", "number2", "number1" })
                Put<Text>("UI/EndSongPopup/background/score_panel/Canvas/Image/" + n).text = "0\n1\n2\n3\n4\n5\n6\n7\n8\n9\n0";
            Put<SpriteRenderer>("UI/EndSongPopup/spinning_circle");
            Put<SpriteRenderer>("UI/EndSongPopup/spinning_circle_small");
            Put<SpriteRenderer>("UI/EndSongPopup/crown");
            Put<ParticleSystem>("UI/EndSongPopup/EndFirework");
            Put<Text>("UI/EndSongPopup/ExtraBonus/Canvas/Text");
            Put<ExtraBonus>("UI/EndSongPopup/ExtraBonus").GetComponent<GUIButton>();
            Put<MultiplayerFullScreenPopup>("UI/EndMultiplayerPopup");
            // The MultiplayerFullScreenPopup component stays active while its FullScreenPopup
            // child with the Animation starts hidden.
            Put<Animation>("UI/EndMultiplayerPopup/FullScreenPopup").gameObject.SetActive(false);

            // the mode and song choice
            Put<ModeChoosePopup>("ModeChoose/ModeSongChoosePopup");
            foreach (string b in new[] { "CareerIcon", "LearnIcon", "FreeStyleIcon" })
                Put<GUIButton>("ModeChoose/ModeSongChoosePopup/ModeChoose/" + b);
            Put<Animation>("ModeChoose/ModeSongChoosePopup/ModeChoose/Background/light");
            Put<GUIButton>("ModeChoose/ModeSongChoosePopup/BackButton");
            Put<Text>("ModeChoose/ModeSongChoosePopup/SongChoose/Title");
            // Each difficulty list gets a button, a label, a frame and a SongList object that
            // carries both a sprite and a VerticalSliderList.
            foreach (string l in new[] { "Easy", "Normal", "Hard" })
            {
                Put<GUIButton>("ModeChoose/ModeSongChoosePopup/SongChoose/Lists/" + l);
                Put<Text>("ModeChoose/ModeSongChoosePopup/SongChoose/Lists/" + l + "/Label");
                Put<SpriteRenderer>("ModeChoose/ModeSongChoosePopup/SongChoose/Lists/" + l + "/Frame");
                Put<SpriteRenderer>("ModeChoose/ModeSongChoosePopup/SongChoose/Lists/" + l + "/SongList");
                Put<VerticalSliderList>("ModeChoose/ModeSongChoosePopup/SongChoose/Lists/" + l + "/SongList");
            }
            Put<Animation>("ModeChoose/ModeSongChoosePopup/SongChoose/NextButton").GetComponent<GUIButton>();
            Put<ListsController>("ModeChoose/ModeSongChoosePopup/SongChoose/Lists");
            // SongChoose, holding the lists and NextButton, starts inactive while the ModeChoose
            // part stays active.
            Engine.SceneObject("ModeChoose/ModeSongChoosePopup/SongChoose").SetActive(false);

            // the side panels: settings (right) and song list (left)
            Put<SpriteRenderer>("SettingsPanel/Background");
            Put<GUIButton>("SettingsPanel/CloseButton");
            Put<GUIButton>("SettingsPanel/MoreSettings");
            Put<QuickMetronomeSetting>("SettingsPanel/Metronome");
            Put<OctavesName>("SettingsPanel/OctavesNameRow");
            Put<ComboBox>("SettingsPanel/OctavesNameRow/ComboBox");
            // The combo box's Item_1 starts hidden.
            Put<GUIButton>("SettingsPanel/OctavesNameRow/ComboBox/Item_1").gameObject.SetActive(false);
            Put<KeyboardVolume>("SettingsPanel/VolumeRow");
            Put<SettingsController>("SettingsPanel");
            Put<SpriteRenderer>("SongsPanel/Background");
            Put<GUIButton>("SongsPanel/CloseButton");
            Put<VerticalSliderList>("SongsPanel/List");
            Put<SongPanelManager>("SongsPanel");

            Put<TutorialController>("TutorialController");
            Put<DrawPointer>("TutorialController/Tutorial/Pointer");
            // The tutorial object starts hidden under its active controller, as in the main menu.
            Engine.SceneObject("TutorialController/Tutorial").SetActive(false);
            Put<InfoPopup>("InfoPopup");
            // InfoPopup keeps its component active; only its inner InfoPopup object starts hidden.
            Put<Animation>("InfoPopup/InfoPopup").gameObject.SetActive(false);
        }
    }
}
