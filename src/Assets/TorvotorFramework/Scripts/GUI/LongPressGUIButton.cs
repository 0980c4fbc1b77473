/*
 * Adds a long press to GUIButton. Each press that is not blocked starts a LONG_PRESS_TIME wait,
 * and a release or disable before it ends cancels it, so LongEvent fires at most once per hold.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Torvotor.GUI
{
	/// <summary>A GUIButton that also raises LongEvent once it is held past LONG_PRESS_TIME.</summary>
	public class LongPressGUIButton : GUIButton
	{
		private const float LONG_PRESS_TIME = 0.5f;

		private Coroutine waitForLongPress;

		public event EventHandler<EventArgs> LongEvent;

		protected override void OnDisable()
		{
			StopWaiting();
			base.OnDisable();
		}

		protected override void OnPressed(object sender, EventArgs e)
		{
			base.OnPressed(sender, e);
			if (State == GUIButtonState.DISABLED)
				return;
			// Any earlier wait is stopped, so only one timer runs per button.
			StopWaiting();
			waitForLongPress = StartCoroutine(WaitForLongPress(sender));
		}

		protected override void OnReleased(object sender, EventArgs e)
		{
			// The wait stops even when the button is disabled, because the state check in
			// base.OnReleased comes after this.
			StopWaiting();
			base.OnReleased(sender, e);
		}

		private void StopWaiting()
		{
			if (waitForLongPress != null)
				StopCoroutine(waitForLongPress);
			waitForLongPress = null;
		}

		private IEnumerator WaitForLongPress(object sender)
		{
			yield return new WaitForSeconds(LONG_PRESS_TIME);
			waitForLongPress = null;
			if (LongEvent != null)
				LongEvent(sender, EventArgs.Empty);
		}
	}
}
