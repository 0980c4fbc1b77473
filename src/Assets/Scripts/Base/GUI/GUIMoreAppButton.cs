/*
 * Re-raises the inherited RealaseEvent as ButtonClicked, listening only while the component is
 * enabled.
 */
using Torvotor.GUI;
using System;
using UnityEngine;

namespace Piano.GUI
{
    public class GUIMoreAppButton : GUIButton
    {
        private EventHandler<EventArgs> buttonClickedInvoker;

        public event EventHandler<EventArgs> ButtonClicked
        {
            add
            {
                buttonClickedInvoker += value;
            }
            remove
            {
                buttonClickedInvoker -= value;
            }
        }

        protected virtual void ButtonClick()
        {
            // With no subscribers the delegate is null, so calling it unchecked would throw.
            if (buttonClickedInvoker != null)
                buttonClickedInvoker(this, EventArgs.Empty);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            RealaseEvent += ReleaseListener;
        }

        protected override void OnDisable()
        {
            // Pairing this removal with OnEnable's add stops repeated enable cycles from stacking
            // the handler and firing ButtonClicked twice per release.
            RealaseEvent -= ReleaseListener;
            base.OnDisable();
        }

        void ReleaseListener(object sender, EventArgs e)
        {
            Debug.Log("Release");
            ButtonClick();
        }
    }
}
