/*
 * Keeps a volume scrollbar in sync with the saved global volume. load copies the stored value into
 * the scrollbar. Each scrollbar change goes through save, which applies the value to the audio
 * sources, stores it in the game settings and signals the SaveOnChange base through RealaseEvent.
 * The listener is added in Start and removed when the loading controller reports the scene
 * closing.
 */
using UnityEngine;
using UnityEngine.UI;
using Torvotor.Audio;

namespace Piano.Settings
{
    public class GlobalVolume : SaveOnChange
    {
        private Scrollbar scrollbar;

        private Scrollbar Scrollbar
        {
            get
            {
                if (ReferenceEquals(scrollbar, null))
                {
                    scrollbar = transform.FindChild("Scrollbar").GetComponent<Scrollbar>();
                }
                return scrollbar;
            }
        }

        void Start()
        {
            base.Start();
            Scrollbar.onValueChanged.AddListener(save);
            LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
        }

        private void LoadingSceneController_OnCloseSceneEvent()
        {
            // RemoveAllListeners drops every listener added from code to this scrollbar, not only
            // save.
            Scrollbar.onValueChanged.RemoveAllListeners();
            LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
        }

        void Update()
        {
        }

        protected void save(float value)
        {
            SetGlobalVolume(value);
            GameManager.Instance.GameSettings.GlobalVolume = value;
            base.RealaseEvent(this, null);
        }

        /// <summary>
        /// Public and static, so the volume can be applied without a GlobalVolume instance. The
        /// background, end-popup and splash sources get the value itself, while the buttons source
        /// is scaled; for example, 0.5 gives 0.5 * BUTTONS_VOLUME.
        /// </summary>
        public static void SetGlobalVolume(float value)
        {
            GameManager.Instance.Audio.GetAudioSource(AudioSourceNames.BackgroundAudioSource).volume = value;
            GameManager.Instance.Audio.GetAudioSource(AudioSourceNames.EndPopupAudioSource).volume = value;
            GameManager.Instance.Audio.GetAudioSource(AudioSourceNames.SplashAudioSource).volume = value;

            if (value == 0)
            {
                GameManager.Instance.Audio.GetAudioSource(AudioSourceNames.ButtonsAudioSource).volume = 0;
            }
            else
            {
                GameManager.Instance.Audio.GetAudioSource(AudioSourceNames.ButtonsAudioSource).volume = value * Constants.Others.BUTTONS_VOLUME;
            }
        }

        protected override void load()
        {
            Scrollbar.value = GameManager.Instance.GameSettings.GlobalVolume;
        }
    }
}
