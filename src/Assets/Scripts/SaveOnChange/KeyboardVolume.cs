/*
 * Binds a scrollbar to the KeyboardVolume setting and saves on every value change. It removes the
 * listeners when the loading controller closes the scene. The scrollbar sits at a different depth
 * depending on the loaded scene, so its lookup path is chosen by scene name.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Torvotor.Audio;

namespace Piano.Settings
{
    public class KeyboardVolume : SaveOnChange
    {
        private Scrollbar scrollbar;
        private Scrollbar Scrollbar
        {
            get
            {
                if (scrollbar == null)
                {
                    // In SettingsScene the scrollbar is a direct child; in any other scene it sits
                    // under a Canvas child.
                    if(Application.loadedLevelName.Equals("SettingsScene"))
                    {
                        scrollbar = transform.FindChild("Scrollbar").GetComponent<Scrollbar>();
                    }
                    else
                    {
                        scrollbar = transform.FindChild("Canvas/Scrollbar").GetComponent<Scrollbar>();
                    }

                }
                return scrollbar;
            }
        }

        void Start()
        {
            base.Start();
            // Added after base.Start has loaded the stored value, so that first assignment to the
            // scrollbar does not trigger a save.
            Scrollbar.onValueChanged.AddListener(save);
            LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
        }

        void LoadingSceneController_OnCloseSceneEvent()
        {
            // Removes every listener added at runtime on this scrollbar, not just save.
            Scrollbar.onValueChanged.RemoveAllListeners();
            LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
        }

        void Update()
        {

        }

        protected void save(float value)
        {
            // A Unity scrollbar value lies between 0 and 1, so the stored volume does too. The
            // base handler ignores its arguments, so passing null is enough.
            GameManager.Instance.GameSettings.KeyboardVolume = value;
            base.RealaseEvent(this, null);
        }

        protected override void load()
        {
            Scrollbar.value = GameManager.Instance.GameSettings.KeyboardVolume;
        }
    }
}
