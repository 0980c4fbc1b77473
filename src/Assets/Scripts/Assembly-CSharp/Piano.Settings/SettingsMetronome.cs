/*
 * Drives the metronome row of the settings screen: a check box toggles GameManager's
 * IsMetronomeOn, and the advanced metronome button is white and clickable only while that flag is
 * on, gray with its collider off otherwise. Start hooks the check box to RealaseEvent, which
 * writes the flag, restyles the button and then passes the event on to the base class, while load
 * copies the stored flag back into the check box and restyles to match. Pressing the advanced
 * button activates the metronome object and opens its settings view, and the button and
 * scene-close subscriptions are removed when the scene closes.
 */
using UnityEngine;
using Torvotor.GUI;
using UnityEngine.UI;

namespace Piano.Settings
{
    public class SettingsMetronome : SaveOnChange 
	{
        private GUIButton advanceMetronomSettings;
        private CanvasGUICheckBox checkBox;

        private Color enableColor = Color.white;
        private Color disableColor = Color.gray;

        private GUIButton AdvanceMetronomSettings
        {
            get
            {
                // Each child is found once and cached; ReferenceEquals tests for a real null, not
                // Unity's overloaded equality that also treats destroyed objects as null.
                if(ReferenceEquals(advanceMetronomSettings, null))
                {
                    advanceMetronomSettings = transform.FindChild("MetronomeSettings").GetComponent<GUIButton>();
                }
                return advanceMetronomSettings;
            }
        }

        private CanvasGUICheckBox CheckBox
        {
            get
            {
                if(ReferenceEquals(checkBox, null))
                {
                    checkBox = transform.FindChild("CanvasCheckBox").GetComponent<CanvasGUICheckBox>();
                }
                return checkBox;
            }
        }

        // Use this for initialization
        void Start () 
		{
            base.Start();
            CheckBox.OnValueChange += RealaseEvent;
            LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
            AdvanceMetronomSettings.RealaseEvent += AdvanceMetronomSettings_RealaseEvent;
		}

        private void LoadingSceneController_OnCloseSceneEvent()
        {
           AdvanceMetronomSettings.RealaseEvent -= AdvanceMetronomSettings_RealaseEvent;
            LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
        }

        private void AdvanceMetronomSettings_RealaseEvent(object sender, System.EventArgs e)
        {
            Metronome.Instance.gameObject.SetActive(true);
            Metronome.Instance.GetComponentInChildren<MetronomeGUIController>().MetronomeOnSettingsShow();
        }

        protected override void load()
        {
            CheckBox.IsChecked = GameManager.Instance.GameSettings.IsMetronomeOn;
            checkMetronome();
        }

        private void checkMetronome()
        {
            if(CheckBox.IsChecked)
            {
                enableMetronome();
            }
            else
            {
                disableMetronome();
            }
        }

        private void enableMetronome()
        {
            AdvanceMetronomSettings.GetComponent<Image>().color = enableColor;
            // The colour and the collider change together, so the button's look always matches
            // whether its collider is active.
            AdvanceMetronomSettings.GetComponent<BoxCollider2D>().enabled = true;
        }

        private void disableMetronome()
        {
            AdvanceMetronomSettings.GetComponent<Image>().color = disableColor;
            AdvanceMetronomSettings.GetComponent<BoxCollider2D>().enabled = false;
        }

        protected override void RealaseEvent (object sender, System.EventArgs args)
        {
            // The flag is written before the base handler runs, so the new value is already in
            // GameSettings by the time the base class handles the event.
            GameManager.Instance.GameSettings.IsMetronomeOn = CheckBox.IsChecked;
            checkMetronome();
            base.RealaseEvent (sender, args);
        }
    }
}
