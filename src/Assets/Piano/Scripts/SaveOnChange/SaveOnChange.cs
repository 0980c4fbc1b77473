/*
 * Base for settings widgets: Start fills the widget through load, and RealaseEvent saves the game
 * settings once a subclass has stored its value.
 */
using UnityEngine;
using System;

namespace Piano.Settings
{
    public abstract class SaveOnChange : MonoBehaviour
    {
        protected void Start()
        {
            load();
        }

        protected virtual void RealaseEvent(object sender, EventArgs args)
        {
            GameManager.Instance.GameSettings.Save();
        }
        
        abstract protected void load();
    }
}
