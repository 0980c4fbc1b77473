/*
 * Binds a checkbox to the IsShowedOctaves setting and makes the octave-naming combo box active
 * only while the box is checked. On change it saves the settings and, in GameScene, asks the
 * keyboard generator to refresh its octave display. Loading also sets the combo box captions from
 * CurrentOctavesName.
 */
using UnityEngine;
using Torvotor.GUI;
using System;

namespace Piano.Settings
{
    public class OctavesName : SaveOnChange
    {
        /// <summary>
        /// Captions for the two naming styles shown in the combo box.
        /// </summary>
        public const string DO_RE = "Do, Re, ...";
        public const string C_D = "C, D, ...";

        private CanvasGUICheckBox checkBox;
        private ComboBox box;

        private ComboBox Box
        {
            get
            {
                if(ReferenceEquals(box, null))
                {
                    box = transform.FindChild("ComboBox").GetComponent<ComboBox>();
                }
                return box;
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
        void Start()
        {
            base.Start();

            CheckBox.OnValueChange += RealaseEvent;
        }

        void Update()
        {
        }

        protected override void RealaseEvent(object sender, EventArgs args)
        {
            // Reads the field directly. Start has filled it through the CheckBox property before
            // this handler is subscribed, so it is set whenever this runs.
            bool value = checkBox.IsChecked;

            GameManager.Instance.GameSettings.IsShowedOctaves = value;

            if (value)
            { 
                enableCombobox();
            }
            else 
            {
                disableCombobox();
            }
            base.RealaseEvent(sender, args);

            // The refresh comes after saving and happens only in GameScene; in other scenes no
            // KeyboardGenerator is looked up.
            if(Equals(Application.loadedLevelName, "GameScene"))
            {
                FindObjectOfType<KeyboardGenerator>().RefreshOctave();
            }
        }
         
        private void enableCombobox()
        {
            Box.Active = true;
        }

        private void disableCombobox()
        {
            Box.Active = false;
        }

        protected override void load()
        {
            CheckBox.IsChecked = GameManager.Instance.GameSettings.IsShowedOctaves;
            // The combo box is made active or inactive from the loaded value, the same way
            // RealaseEvent does on a change.
            if(CheckBox.IsChecked)
            {
                enableCombobox();
            }
            else 
            {
                disableCombobox();
            }

            // For example, a CurrentOctavesName of 0 shows C_D as the current item and DO_RE as
            // the first item; any other value swaps them. This component only displays that
            // setting and never writes it.
            if ((int)GameManager.Instance.GameSettings.CurrentOctavesName == 0)
                {
                    Box.currentItemName.text = C_D;
                    Box.firstItemName.text = DO_RE;
                }
            else
                {
                    Box.currentItemName.text = DO_RE;
                    Box.firstItemName.text = C_D;
                }
        }

    }
}
