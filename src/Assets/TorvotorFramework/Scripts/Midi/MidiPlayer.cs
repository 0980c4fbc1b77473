using System.Collections.Generic;
using Midi.Helpers;
using UnityEngine;

namespace Torvotor.Midi
{
	/// <summary>
	/// Plays a song: fires each note as a falling bullet so that it lands on its key at the note's time,
	/// keeps the song's clock, sounds the keys' notes and the waiting loop.
	/// </summary>
	public class MidiPlayer : MonoBehaviour
	{
		#region Fields
		private static readonly string[] NOTE_NAMES = { "C", "Cis", "D", "Dis", "E", "F", "Fis", "G", "Gis", "A", "Ais", "B" };

		private Song song;
		private BulletPool bulletPool;
		private AudioSource loopSource;
		private Dictionary<int, AudioSource> noteSources = new Dictionary<int, AudioSource>();
		private float clock;
		private int nextNote;
		#endregion

		#region Properties
		public Song Song
		{
			get { return song; }
		}

		public bool IsPlaying { get; private set; }

		public bool IsPaused { get; private set; }

		/// <summary>The song's time in seconds: 0 while the first notes fall.</summary>
		public float currentTime
		{
			get { return Mathf.Max(0f, clock); }
		}

		/// <summary>The song's length in seconds.</summary>
		public float TotalTime { get; private set; }

		/// <summary>The song's tempo (beats per minute).</summary>
		public float LastBMP
		{
			get { return song == null ? 120f : song.MidiFile.Bpm; }
		}

		private BulletPool Pool
		{
			get
			{
				if (object.ReferenceEquals(bulletPool, null))
				{
					bulletPool = FindObjectOfType<BulletPool>();
				}
				return bulletPool;
			}
		}

		private AudioSource LoopSource
		{
			get
			{
				if (object.ReferenceEquals(loopSource, null))
				{
					GameObject go = new GameObject("WaitingLoop");
					go.transform.SetParent(transform, false);
					loopSource = go.AddComponent<AudioSource>();
					loopSource.clip = Resources.Load<AudioClip>("Sounds/Loop");
					loopSource.loop = true;
				}
				return loopSource;
			}
		}
		#endregion

		#region Methods
		/// <summary>Loads a song and tells the game how many notes it has (the max score depends on it).</summary>
		public void LoadSong(Song song)
		{
			Stop();
			this.song = song;
			TotalTime = TimeStringToTimeInSecondsConverter.Convert(song.Helper.Time);
			GameController controller = FindObjectOfType<GameController>();
			if (controller != null)
			{
				controller.EventsCount = song.MidiFile.Notes.Count;
			}
		}

		public void Play()
		{
			if (song == null)
			{
				return;
			}
			StopLoop();
			clock = -Bullet.FALL_TIME;
			nextNote = 0;
			IsPaused = false;
			IsPlaying = true;
		}

		public void Pause()
		{
			IsPaused = true;
		}

		public void Resume()
		{
			IsPaused = false;
		}

		public void Stop()
		{
			IsPlaying = false;
			IsPaused = false;
			clock = 0;
			nextNote = 0;
			if (Pool != null)
			{
				Pool.DeactiveBullets();
			}
		}

		public void PlayLoop()
		{
			if (!LoopSource.isPlaying)
			{
				LoopSource.Play();
			}
		}

		public void StopLoop()
		{
			LoopSource.Stop();
		}

		/// <summary>Sounds a key's note.</summary>
		public void PlaySound(int channel, int note)
		{
			AudioSource source = NoteSource(note);
			source.volume = GameManager.Instance.GameSettings.KeyboardVolume;
			source.Play();
		}

		public void StopSound(int channel, int note)
		{
			NoteSource(note).Stop();
		}

		private AudioSource NoteSource(int note)
		{
			AudioSource source;
			if (!noteSources.TryGetValue(note, out source) || !source)
			{
				GameObject go = new GameObject(NOTE_NAMES[note % 12] + (note / 12));
				go.transform.SetParent(transform, false);
				source = go.AddComponent<AudioSource>();
				source.clip = Resources.Load<AudioClip>("Sounds/Piano");
				noteSources[note] = source;
			}
			return source;
		}

		void Update()
		{
			if (!IsPlaying || IsPaused)
			{
				return;
			}
			clock += Time.deltaTime;
			List<Note> notes = song.MidiFile.Notes;
			while (nextNote < notes.Count && notes[nextNote].Time - Bullet.FALL_TIME <= clock)
			{
				Note note = notes[nextNote++];
				Pool.FireBullet(note.NoteNumber, note.Length, NoteSource(note.NoteNumber));
			}
			if (clock >= TotalTime)
			{
				IsPlaying = false;
			}
		}
		#endregion
	}
}
