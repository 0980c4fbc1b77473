/*
 * Binds the music checkbox to the IsMusicOn setting, starting or stopping the background track on
 * each change and then saving the settings. Start loads the stored value into the checkbox first
 * and only then subscribes to its changes.
 */
using UnityEngine;
using Torvotor.Audio;
using Torvotor.GUI;
using System;

namespace Piano.Settings
{
    public class MusicSettings : SaveOnChange
    {
        private CanvasGUICheckBox checkBox;

        private CanvasGUICheckBox CheckBox
        {
            get
            {
                if (ReferenceEquals(checkBox, null))
                {
                    checkBox = transform.FindChild("CanvasCheckBox").GetComponent<CanvasGUICheckBox>();
                }
                return checkBox;
            }
        }

        void Start()
        {
            // base.Start runs load before the handler is subscribed, so setting the checkbox from
            // the saved settings does not pass through RealaseEvent.
            base.Start();
            CheckBox.OnValueChange += RealaseEvent;
        }

        protected override void load()
        {
            CheckBox.IsChecked = GameManager.Instance.GameSettings.IsMusicOn;
        }

        protected override void RealaseEvent(object sender, EventArgs args)
        {
            // The setting is written before base.RealaseEvent saves, so the saved settings hold
            // the new value.
            GameManager.Instance.GameSettings.IsMusicOn = CheckBox.IsChecked;
            if (CheckBox.IsChecked)
            {
                GameManager.Instance.Audio.Play(SoundNames.Background, AudioSourceNames.BackgroundAudioSource);
            }
            else
            {
                GameManager.Instance.Audio.Stop(AudioSourceNames.BackgroundAudioSource);
            }
            base.RealaseEvent(sender, args);
        }
    }
}
