/*
 * Turns press and release on a slider arrow into the controller's long-press, double-tap and
 * release calls. A press starts a LONG_PRESS_TIME wait, and a release cancels it. A press within
 * DOUBLE_TAP_TIME of the previous press goes to SliderDoubleTap and starts no wait.
 */
using System;
using System.Collections;
using TouchScript.Gestures;
using UnityEngine;

namespace Torvotor.GUI
{
	/// <summary>
	/// On an arrow of the metronome's tempo or volume slider: held, it changes the value until released;
	/// tapped twice, it sets the value to its end (MetronomeGUIController's Slider* handlers).
	/// </summary>
	[RequireComponent(typeof(PressGesture), typeof(ReleaseGesture))]
	public class DoubleTap_LongPressScript : MonoBehaviour
	{
		private const float LONG_PRESS_TIME = 0.5f;
		private const float DOUBLE_TAP_TIME = 0.3f;

		public MetronomeGUIController.SliderValuesTypes type;
		public MetronomeGUIController.Directions direction;

		private MetronomeGUIController controller;
		/// <summary>
		/// float.MinValue means the first press can never count as the second tap.
		/// </summary>
		private float lastTapTime = float.MinValue;
		private Coroutine waitForLongPress;

		private MetronomeGUIController Controller
		{
			get
			{
				if (object.ReferenceEquals(controller, null))
					controller = GetComponentInParent<MetronomeGUIController>();
				return controller;
			}
		}

		void OnEnable()
		{
			GetComponent<PressGesture>().Pressed += OnPressed;
			GetComponent<ReleaseGesture>().Released += OnReleased;
		}

		void OnDisable()
		{
			GetComponent<PressGesture>().Pressed -= OnPressed;
			GetComponent<ReleaseGesture>().Released -= OnReleased;
			waitForLongPress = null;
		}

		private void OnPressed(object sender, EventArgs e)
		{
			if (Time.time - lastTapTime <= DOUBLE_TAP_TIME)
			{
				// Reset so that a third quick press starts a new pair rather than giving another
				// double tap.
				lastTapTime = float.MinValue;
				Controller.SliderDoubleTap(sender, e);
				return;
			}
			lastTapTime = Time.time;
			waitForLongPress = StartCoroutine(WaitForLongPress(sender));
		}

		private void OnReleased(object sender, EventArgs e)
		{
			if (waitForLongPress != null)
				StopCoroutine(waitForLongPress);
			waitForLongPress = null;
			// Every release reaches the controller, whether or not the long press or double tap
			// fired.
			Controller.SliderReleased(sender, e);
		}

		private IEnumerator WaitForLongPress(object sender)
		{
			yield return new WaitForSeconds(LONG_PRESS_TIME);
			waitForLongPress = null;
			Controller.SliderLongPressed(sender, EventArgs.Empty);
		}
	}
}
