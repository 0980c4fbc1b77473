/*
 * Pairs a SoundNames value with an AudioClip as one serializable entry.
 */
using System;
using UnityEngine;

namespace Torvotor.Audio
{
	/// <summary>
	/// Lets Unity serialize these fields and show them in the inspector when the class is used as a
	/// field.
	/// </summary>
	[Serializable]
	public class Sound
	{
		public SoundNames soundName;
		public AudioClip audioClip;
	}
}
