/*
 * Counter whose buttons and label are found by child path, limited to the range 8 to 82 once Awake
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Torvotor.GUI;
 

namespace Piano.Gui
{
	public class PianoGUICounter:GUICounter
	{
		public override LongPressGUIButton MinusButton {
			get {
				// Looked up anew on each access; a missing child makes FindChild return null and
				// GetComponent throw.
				return transform.FindChild ("MinusButton").GetComponent<LongPressGUIButton>();
			}
		}
		public override LongPressGUIButton PlusButton {
			get {
				return transform.FindChild ("PlusButton").GetComponent<LongPressGUIButton>();
			}
		}

		protected override Text counterText {
			get {
				return transform.FindChild ("Canvas/Text").GetComponent<Text> ();	

			}
		}
		protected void Awake()
		{
			HasMaxValue=HasMinValue=true;
			MinValue = 8 ;
			MaxValue = 82 ;

		}



		protected void OnEnable()
		{	base.OnEnable ();		
		}
		protected void OnDisable()
		{
			base.OnDisable ();

		}

	}
}
