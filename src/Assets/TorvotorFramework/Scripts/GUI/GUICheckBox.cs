using System;
using UnityEngine;

namespace Torvotor.GUI
{
	/// <summary>A sprite check box on a GUIButton: IsChecked shows CheckedSprite or UncheckedSprite; its owner toggles it.</summary>
	public class GUICheckBox : MonoBehaviour
	{
		private bool isChecked;
		private GUIButton button;

		public Sprite CheckedSprite;
		public Sprite UncheckedSprite;

		private GUIButton Button
		{
			get
			{
				if (object.ReferenceEquals(button, null))
					button = GetComponent<GUIButton>();
				return button;
			}
		}

		public event EventHandler<EventArgs> PressEvent
		{
			add { Button.PressEvent += value; }
			remove { Button.PressEvent -= value; }
		}

		public bool IsChecked
		{
			get { return isChecked; }
			set
			{
				isChecked = value;
				Button.Image = isChecked ? CheckedSprite : UncheckedSprite;
			}
		}
	}
}
