/*
 * Checkbox setting that mirrors GameSettings.IsMetronomeOn. load copies the stored value into the
 * box. Each value change writes it back, then either activates and restarts the Metronome object
 * or deactivates it, and finally hands off to SaveOnChange.
 */
using UnityEngine;
using Torvotor.GUI;

namespace Piano.Settings {
	public class QuickMetronomeSetting : SaveOnChange {
		
		CanvasGUICheckBox checkBox;
		
		CanvasGUICheckBox CheckBox {
			get {
				if (ReferenceEquals (checkBox, null)) {
					checkBox = transform.FindChild ("Canvas/CanvasCheckBox").GetComponent<CanvasGUICheckBox> ();
				}
				return checkBox;
			}
		}
	
		// Use this for initialization
		void Start () {
			base.Start();
			
			CheckBox.OnValueChange += this.RealaseEvent;
		}

		protected override void load ()
		{
			CheckBox.IsChecked = GameManager.Instance.GameSettings.IsMetronomeOn;
		}

		protected override void RealaseEvent(object sender, System.EventArgs args) {
			GameManager.Instance.GameSettings.IsMetronomeOn = CheckBox.IsChecked;
			if (CheckBox.IsChecked) {
				Metronome.Instance.gameObject.SetActive(true);
				Metronome.Instance.Start();
			} else {
				Metronome.Instance.gameObject.SetActive(false);
			}
			base.RealaseEvent (sender, args);
		}
	}
}
