/*
 * Binds a plus/minus counter, limited to 8 through 16, to the keysLenghtOnScreen setting and saves
 * after either button is released. Both buttons share one handler that reads the counter's current
 * value. The subscriptions are removed when the loading controller closes the scene.
 */
using UnityEngine;
using System;

namespace Piano.Settings
{
    public class NumberOfKeys : SaveOnChange
    {
        private CanvasGUICounter counter;

        private CanvasGUICounter Counter
        {
            get
            {
                if (ReferenceEquals(counter, null))
                {
                    counter = transform.FindChild("CounterCanvas").GetComponent<CanvasGUICounter>();
                }
                return counter;
            }
        }

        void Start()
        {
            base.Start();
            LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
            Counter.MinusButton.RealaseEvent += RealaseEvent;
            Counter.PlusButton.RealaseEvent += RealaseEvent;

            // The limits are set after base.Start has already loaded the stored value into the
            // counter, so that first value is written before any bounds exist.
            Counter.HasMaxValue = true;
            Counter.HasMinValue = true;
            Counter.MaxValue = 16f;
            Counter.MinValue = 8f;
        }

        private void LoadingSceneController_OnCloseSceneEvent()
        {
            Counter.MinusButton.RealaseEvent -= RealaseEvent;
            Counter.PlusButton.RealaseEvent -= RealaseEvent;

            LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
        }

        protected override void RealaseEvent(object sender, EventArgs args)
        {
            // Reads whatever value the counter holds when either button's release is reported.
            GameManager.Instance.GameSettings.keysLenghtOnScreen = Counter.GetValue();
            base.RealaseEvent(sender, args);
        }

        protected override void load()
        {
            Counter.CounterValue = GameManager.Instance.GameSettings.keysLenghtOnScreen;
        }

    }
}
