/*
 * Plays the game's sounds through named AudioSource children of one persistent object.
 * GetAudioSource creates each source on first request and caches it in a dictionary. Clips come
 * from the inspector array sounds or, when that is empty, are loaded once from Resources by enum
 * name. Play, PlayScheduled and Stop all go through GetAudioSource, so callers never need to
 * create a source first; LoadAudioSourceGroup only creates the metronome sources ahead of time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Torvotor.Audio
{
	public enum SoundNames
	{
		Background, Button, EndSongLong, EndSongShort,
		ClassMet, CowBell, Wood,
		AkcentMClass, AkcentSClass, AkcentMBell, AkcentSBell, AkcentMWood, AkcentSWood
	}

	public enum AudioSourceNames
	{
		BackgroundAudioSource, EndPopupAudioSource, SplashAudioSource, ButtonsAudioSource,
		MetronomAudioSource1, MetronomAudioSource2, MetronomAudioSource3, MetronomAudioSource4,
		MetronomAudioSource5, MetronomAudioSource6, MetronomAudioSource7, MetronomAudioSource8
	}

	public enum AudioSoundsGroupNames
	{
		MetronomSoundGroup1, MetronomSoundGroup2
	}

	/// <summary>
	/// The game's sounds: one named AudioSource per AudioSourceNames, one clip per SoundNames. Kept across scenes.
	/// </summary>
	public class AudioManager : MonoBehaviour
	{
		#region Fields
		private static AudioManager instance;

		public Sound[] sounds;

		private Dictionary<AudioSourceNames, AudioSource> audioSources;
		#endregion

		#region Properties
		public static AudioManager Instance
		{
			get
			{
				if (!instance)
				{
					// An AudioManager already in the scene is used before a new one is made; only
					// a newly made one is marked DontDestroyOnLoad here.
					instance = FindObjectOfType<AudioManager>();
					if (!instance)
					{
						GameObject go = new GameObject("AudioManager");
						DontDestroyOnLoad(go);
						instance = go.AddComponent<AudioManager>();
					}
				}
				return instance;
			}
		}

		private Dictionary<AudioSourceNames, AudioSource> AudioSources
		{
			get
			{
				if (object.ReferenceEquals(audioSources, null))
				{
					audioSources = new Dictionary<AudioSourceNames, AudioSource>();
				}
				return audioSources;
			}
		}
		#endregion

		#region Methods
		public AudioSource GetAudioSource(AudioSourceNames sourceName)
		{
			AudioSource source;
			// A missing entry and an entry whose AudioSource was destroyed (Unity's null check on
			// !source) both lead to a new child object, which replaces the stale entry.
			if (!AudioSources.TryGetValue(sourceName, out source) || !source)
			{
				GameObject go = new GameObject(sourceName.ToString());
				go.transform.SetParent(transform, false);
				source = go.AddComponent<AudioSource>();
				source.playOnAwake = false;
				// Only the background source loops; every other source plays its clip once.
				source.loop = sourceName == AudioSourceNames.BackgroundAudioSource;
				AudioSources[sourceName] = source;
			}
			return source;
		}

		public AudioClip GetClip(SoundNames soundName)
		{
			// When the inspector gave no sounds, every SoundNames value gets a clip loaded from
			// Resources at Sounds/<name>, e.g. Sounds/CowBell. This happens on the first call
			// only, since sounds is no longer empty afterwards.
			if (object.ReferenceEquals(sounds, null) || sounds.Length == 0)
			{
				Array names = Enum.GetValues(typeof(SoundNames));
				sounds = new Sound[names.Length];
				for (int i = 0; i < names.Length; i++)
				{
					sounds[i] = new Sound { soundName = (SoundNames)names.GetValue(i), audioClip = Resources.Load<AudioClip>("Sounds/" + names.GetValue(i)) };
				}
			}
			// If the array lists a name twice, the first matching entry wins.
			return Array.Find(sounds, s => s.soundName == soundName).audioClip;
		}

		public void Play(SoundNames soundName, AudioSourceNames sourceName)
		{
			AudioSource source = GetAudioSource(sourceName);
			// The clip is set right before Play, so a source that was already playing restarts
			// with the new clip.
			source.clip = GetClip(soundName);
			source.Play();
		}

		public void PlayScheduled(AudioSourceNames sourceName, double time, SoundNames soundName)
		{
			AudioSource source = GetAudioSource(sourceName);
			source.clip = GetClip(soundName);
			// time is on the AudioSettings.dspTime clock, as AudioSource.PlayScheduled expects.
			source.PlayScheduled(time);
		}

		public void Stop(AudioSourceNames sourceName)
		{
			GetAudioSource(sourceName).Stop();
		}

		/// <summary>Makes ready the four metronome sources of a group (1..4 or 5..8).</summary>
		public void LoadAudioSourceGroup(AudioSoundsGroupNames groupName)
		{
			// Relies on enum order: MetronomAudioSource1..4 are values 4..7 and
			// MetronomAudioSource5..8 are values 8..11, so each group covers four consecutive
			// values.
			int first = groupName == AudioSoundsGroupNames.MetronomSoundGroup1 ? (int)AudioSourceNames.MetronomAudioSource1 : (int)AudioSourceNames.MetronomAudioSource5;
			for (int i = first; i < first + 4; i++)
			{
				GetAudioSource((AudioSourceNames)i);
			}
		}
		#endregion
	}
}
