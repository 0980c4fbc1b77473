/*
 * Forwards touches on the minimised metronome to the scene's MetronomeGUIController. Each pan
 * movement goes straight on, every release is passed on, and a long press is passed on only after
 * the finger stays down for LONG_PRESS_TIME. Pans are forwarded whether or not the long press has
 * fired. The controller is found once by a scene search and then cached.
 */
using System;
using System.Collections;
using TouchScript.Gestures;
using UnityEngine;

namespace Torvotor.GUI
{
	/// <summary>
	/// On the minimised metronome (metronomeOFF): held, it is picked up and follows the finger until released
	/// (MetronomeGUIController's MetOFF* handlers).
	/// </summary>
	[RequireComponent(typeof(PressGesture), typeof(ReleaseGesture))]
	public class MetOFF_LongPressScript : MonoBehaviour
	{
		private const float LONG_PRESS_TIME = 0.5f;

		private MetronomeGUIController controller;
		private Coroutine waitForLongPress;

		private MetronomeGUIController Controller
		{
			get
			{
				if (object.ReferenceEquals(controller, null))
					controller = FindObjectOfType<MetronomeGUIController>();
				return controller;
			}
		}

		void OnEnable()
		{
			GetComponent<PressGesture>().Pressed += OnPressed;
			GetComponent<ReleaseGesture>().Released += OnReleased;
			GetComponent<PanGesture>().Panned += OnPanned;
		}

		void OnDisable()
		{
			GetComponent<PressGesture>().Pressed -= OnPressed;
			GetComponent<ReleaseGesture>().Released -= OnReleased;
			GetComponent<PanGesture>().Panned -= OnPanned;
			if (waitForLongPress != null)
				StopCoroutine(waitForLongPress);
			waitForLongPress = null;
		}

		private void OnPressed(object sender, EventArgs e)
		{
			waitForLongPress = StartCoroutine(WaitForLongPress(sender));
		}

		private void OnPanned(object sender, EventArgs e)
		{
			Controller.MetOFFPanned(sender, e);
		}

		private void OnReleased(object sender, EventArgs e)
		{
			if (waitForLongPress != null)
				StopCoroutine(waitForLongPress);
			waitForLongPress = null;
			// The release reaches the controller even when no long press fired, e.g. after a short
			// tap.
			Controller.MetOFFReleased(sender, e);
		}

		private IEnumerator WaitForLongPress(object sender)
		{
			yield return new WaitForSeconds(LONG_PRESS_TIME);
			// Cleared first so that a later release does not try to stop a coroutine that has
			// already finished.
			waitForLongPress = null;
			Controller.MetOFFLongPressed(sender, EventArgs.Empty);
		}
	}
}
