/*
 * Builds SettingsScene: fills the metronome prefab first, then places the back button, the
 * settings list and one component per settings row. The octave-name combo box keeps Item_1 hidden.
 * The Google Play row's button click is wired to its GPGButton.
 */
using Piano.Settings;
using Torvotor.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        static void SettingsScene()
        {
            const string rows = "UI/SettingsList/Rows/";
            // Called on every entry into the scene; once the loaded prefab has been filled, later
            // calls return at once.
            Prefabs.Metronome();
            Put<SpriteRenderer>("BackgroundCollider");
            Put<SettingsSceneController>("SettingsScene");
            Put<GUIButton>("UI/BackButton");
            Put<VerticalSliderList>("UI/SettingsList");
            Put<SettingsListController>("UI/SettingsList");
            Put<GlobalVolume>(rows + "GlobalVolume");
            Put<KeyboardVolume>(rows + "KeyboardVolume");
            Put<NumberOfKeys>(rows + "NumberOfKeys");
            Put<CanvasGUICounter>(rows + "NumberOfKeys/CounterCanvas");
            Put<AutoResize>(rows + "AutoResize");
            Put<OctavesName>(rows + "OctavesName");
            Put<ComboBox>(rows + "OctavesName/ComboBox");
            Put<GUIButton>(rows + "OctavesName/ComboBox/Current");
            // The combo box's second item starts inactive.
            Put<GUIButton>(rows + "OctavesName/ComboBox/Item_1").gameObject.SetActive(false);
            Put<MusicSettings>(rows + "MusicSettings");
            Put<SettingsMetronome>(rows + "SettingsMetronome");
            GPGButton gpg = Put<GPGButton>(rows + "GPGButton");
            // The listener holds the GPGButton placed one line above, so the click runs that
            // instance's ClickAction.
            Put<Button>(rows + "GPGButton/Button").onClick.AddListener(gpg.ClickAction);
        }
    }
}
