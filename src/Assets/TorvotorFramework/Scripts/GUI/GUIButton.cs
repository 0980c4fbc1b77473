/*
 * Touch button that turns its PressGesture and ReleaseGesture into PressEvent and RealaseEvent,
 * and gives a scale pop and a click sound on press. The DISABLED state blocks both handlers, so
 * neither the visuals nor the events happen. Gesture and renderer lookups are cached on first use,
 * and the resting scale is taken from the transform the first time it is needed.
 */
using System;
using TouchScript.Gestures;
using Torvotor.Audio;
using UnityEngine;

namespace Torvotor.GUI
{
	public enum GUIButtonState
	{
		ENABLED,
		DISABLED
	}

	/// <summary>
	/// A touch button: its PressGesture and ReleaseGesture raise PressEvent and RealaseEvent (the gesture is the sender).
	/// </summary>
	[RequireComponent(typeof(PressGesture), typeof(ReleaseGesture))]
	public class GUIButton : MonoBehaviour
	{
		#region Fields
		/// <summary>
		/// A pressed button grows to 110% of StartScale; e.g. a scale of 2 becomes 2.2.
		/// </summary>
		private const float PRESSED_SCALE = 1.1f;

		private PressGesture pressGesture;
		private ReleaseGesture releaseGesture;
		private SpriteRenderer spriteRenderer;
		private Sprite defaultImage;
		/// <summary>
		/// Tells whether startScale holds a value yet, since a Vector3 cannot be null.
		/// </summary>
		private bool startScaleSet;
		private Vector3 startScale;
		private Color originalColor;

		public event EventHandler<EventArgs> PressEvent;
		public event EventHandler<EventArgs> RealaseEvent;
		#endregion

		#region Properties
		public GUIButtonState State { get; set; }

		public bool IsScalable { get; set; } = true;

		public bool SoundOn { get; set; } = true;

		public Vector3 StartScale
		{
			get
			{
				// The first read takes the current localScale. OnPressed reads it before scaling,
				// so the stored size is the resting size.
				if (!startScaleSet)
					StartScale = transform.localScale;
				return startScale;
			}
			set
			{
				startScale = value;
				startScaleSet = true;
			}
		}

		public Color OriginalColor
		{
			get { return originalColor; }
		}

		public Sprite Image
		{
			get { return SpriteRenderer.sprite; }
			set { SpriteRenderer.sprite = value; }
		}

		public Sprite DefaultImage
		{
			get { return defaultImage; }
			set
			{
				// Setting DefaultImage also shows that sprite at once.
				defaultImage = value;
				Image = value;
			}
		}

		private PressGesture PressGesture
		{
			get
			{
				if (object.ReferenceEquals(pressGesture, null))
					pressGesture = GetComponent<PressGesture>();
				return pressGesture;
			}
		}

		private ReleaseGesture ReleaseGesture
		{
			get
			{
				if (object.ReferenceEquals(releaseGesture, null))
					releaseGesture = GetComponent<ReleaseGesture>();
				return releaseGesture;
			}
		}

		private SpriteRenderer SpriteRenderer
		{
			get
			{
				if (object.ReferenceEquals(spriteRenderer, null))
					spriteRenderer = GetComponent<SpriteRenderer>();
				return spriteRenderer;
			}
		}
		#endregion

		#region Unity methods
		protected virtual void Awake()
		{
			// A button without a SpriteRenderer keeps OriginalColor at its default value.
			if (SpriteRenderer != null)
				originalColor = SpriteRenderer.color;
		}

		protected virtual void OnEnable()
		{
			PressGesture.Pressed += OnPressed;
			ReleaseGesture.Released += OnReleased;
		}

		protected virtual void OnDisable()
		{
			PressGesture.Pressed -= OnPressed;
			ReleaseGesture.Released -= OnReleased;
		}
		#endregion

		#region Methods
		public void ResetScale()
		{
			transform.localScale = StartScale;
		}

		protected virtual void OnPressed(object sender, EventArgs e)
		{
			if (State == GUIButtonState.DISABLED)
				return;
			if (IsScalable)
				transform.localScale = StartScale * PRESSED_SCALE;
			// All buttons share ButtonsAudioSource, so a new click restarts that source.
			if (SoundOn)
				AudioManager.Instance.Play(SoundNames.Button, AudioSourceNames.ButtonsAudioSource);
			if (PressEvent != null)
				PressEvent(sender, e);
		}

		protected virtual void OnReleased(object sender, EventArgs e)
		{
			// A disabled button neither resets its scale nor raises RealaseEvent; ResetScale
			// restores the size directly.
			if (State == GUIButtonState.DISABLED)
				return;
			if (IsScalable)
				ResetScale();
			if (RealaseEvent != null)
				RealaseEvent(sender, e);
		}
		#endregion
	}

	/// <summary>A GUIButton on a sprite (the mini keyboard's keys).</summary>
	public class GUISpriteButton : GUIButton
	{
	}
}
