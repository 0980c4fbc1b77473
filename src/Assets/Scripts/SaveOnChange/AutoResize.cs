/*
 * Binds a checkbox to the IsAutoKeyboardResize setting. It loads the stored value on start and
 * saves whenever the checkbox value changes.
 */
using UnityEngine;
using Torvotor.GUI;
using System;

namespace Piano.Settings
{
    public class AutoResize : SaveOnChange
    {
        private CanvasGUICheckBox checkbox;

        private CanvasGUICheckBox Checkbox
        {
            get
            {
                if (ReferenceEquals(checkbox, null))
                {
                    checkbox = transform.FindChild("CanvasCheckBox").GetComponent<CanvasGUICheckBox>();
                }
                return checkbox;
            }
        }
        void Start()
        {
            // load runs inside base.Start before this subscription, so the initial value is not
            // saved back.
            base.Start();
            Checkbox.OnValueChange += RealaseEvent;
        }

        void Update()
        {
        }

        protected override void RealaseEvent(object sender, EventArgs args)
        {
            // Stored before the base call, so the save includes it.
            GameManager.Instance.GameSettings.IsAutoKeyboardResize = Checkbox.IsChecked;
            base.RealaseEvent(sender, args);
        }

        protected override void load()
        {
            Checkbox.IsChecked = GameManager.Instance.GameSettings.IsAutoKeyboardResize;
        }
    }
}
