/*
 * Toggle built on a child named Button: each release flips IsChecked, whose setter swaps the child
 * Image between CheckedSprite and UncheckedSprite. It starts checked and stops toggling once
 * LoadingSceneController raises OnCloseSceneEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.GUI
{
	public class CanvasGUICheckBox : MonoBehaviour
	{
		private bool isChecked  ;

		protected GUIButton _box ;

		protected GUIButton box {
			get {
				// Cached after the first lookup, unlike image, which searches the children on
				// every read.
				if (this._box == null) {
					this._box = transform.FindChild ("Button").GetComponent<GUIButton> ();
				}
				return 	this	._box;
			}
		}

		protected Image image
		{
			get
			{return transform.FindChild ("Button").GetComponent<Image> ();

			}
		}

		public  Sprite CheckedSprite ;

		public  Sprite UncheckedSprite ;

		public virtual event EventHandler<EventArgs> OnValueChange
		{
			add {
				// Subscribers get the button's release arguments, not the new state, so they must
				// read IsChecked.
				box.RealaseEvent += value;
			}
			remove {
				box.RealaseEvent -= value;
			}
		}

		public bool IsChecked
		{
			get
			{
				return isChecked;
			}
			set
			{ 
				isChecked = value;

				if(isChecked)
				{
					image.sprite=	CheckedSprite;

				}
				else{
					image.sprite=	UncheckedSprite;
				}
			}
		}


	
		protected void Awake () {
			IsChecked = true;

			LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
			box.RealaseEvent+=	eventOnRelease;

		}

		void LoadingSceneController_OnCloseSceneEvent ()
		{
			box.RealaseEvent-=	eventOnRelease;

			LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
		}
		void eventOnRelease (object sender, EventArgs e)
		{
			IsChecked = ! IsChecked;
		}
		 
	}
}
