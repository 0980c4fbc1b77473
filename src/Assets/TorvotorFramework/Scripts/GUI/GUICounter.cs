/*
 * Keeps a clamped number shown in a Text. A tap on the plus or minus button changes it by one, and
 * holding a button steps it repeatedly. A long press starts a coroutine that steps every
 * REPEAT_TIME, and the release that ends the hold only stops that repetition. Subclasses supply
 * the two buttons and the text.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.GUI
{
	/// <summary>A number shown in counterText, stepped by PlusButton and MinusButton (repeating while held) within its bounds.</summary>
	public abstract class GUICounter : MonoBehaviour
	{
		private const float REPEAT_TIME = 0.1f;

		private float counterValue;
		private Coroutine repeat;

		public abstract LongPressGUIButton MinusButton { get; }
		public abstract LongPressGUIButton PlusButton { get; }
		protected abstract Text counterText { get; }

		public float MinValue { get; set; }
		public float MaxValue { get; set; }
		public bool HasMinValue { get; set; }
		public bool HasMaxValue { get; set; }

		public float CounterValue
		{
			get { return counterValue; }
			set
			{
				// Each bound applies only when its Has flag is set; e.g. with MinValue 0 and
				// HasMinValue set, assigning -1 shows 0.
				if (HasMinValue && value < MinValue)
					value = MinValue;
				if (HasMaxValue && value > MaxValue)
					value = MaxValue;
				counterValue = value;
				counterText.text = counterValue.ToString();
			}
		}

		protected virtual void OnEnable()
		{
			PlusButton.RealaseEvent += Plus;
			MinusButton.RealaseEvent += Minus;
			PlusButton.LongEvent += LongPlus;
			MinusButton.LongEvent += LongMinus;
		}

		protected virtual void OnDisable()
		{
			PlusButton.RealaseEvent -= Plus;
			MinusButton.RealaseEvent -= Minus;
			PlusButton.LongEvent -= LongPlus;
			MinusButton.LongEvent -= LongMinus;
			StopRepeat();
		}

		private void Plus(object sender, EventArgs e)
		{
			// A release after a long press stops the repetition and adds no extra step; a quick
			// tap steps by one.
			if (!StopRepeat())
				CounterValue++;
		}

		private void Minus(object sender, EventArgs e)
		{
			if (!StopRepeat())
				CounterValue--;
		}

		private void LongPlus(object sender, EventArgs e)
		{
			repeat = StartCoroutine(Repeat(1));
		}

		private void LongMinus(object sender, EventArgs e)
		{
			repeat = StartCoroutine(Repeat(-1));
		}

		// Stops the stepping of a held button; false when none was running.
		private bool StopRepeat()
		{
			if (repeat == null)
				return false;
			StopCoroutine(repeat);
			repeat = null;
			return true;
		}

		private IEnumerator Repeat(float step)
		{
			while (true)
			{
				// Steps at once, then again every 0.1 s, so each second of holding after LongEvent
				// adds about ten steps.
				CounterValue += step;
				yield return new WaitForSeconds(REPEAT_TIME);
			}
		}
	}
}
