/*
 * Keeps the game's cross-scene state on one GameObject that survives scene loads and is made on
 * first access to Instance. Progress, the song catalogue and packs load lazily on first use;
 * settings and audio come from their own singletons. Finished Career results keep only each song's
 * best and are saved whenever a better one arrives. SaveAll writes every store.
 */
using System;
using System.Collections.Generic;
using Torvotor.Audio;
using Torvotor.Midi;
using Torvotor.Utils;
using UnityEngine;

/// <summary>
/// The game's state kept across scenes: progress, settings, sounds, songs and the current game.
/// </summary>
public class GameManager : MonoBehaviour
{
	public enum TypeOfGame { DEFAULT, MULTIPLAYER, SPLIT_SCREEN }

	#region Fields
	private const string RESULTS_PREFS_KEY = "Results";

	/// <summary>
	/// The one component made by Instance; Unity's bool test on it is false once the object is
	/// destroyed, so the next access builds a new one.
	/// </summary>
	private static GameManager instance;

	private GameState gameState;
	private SongsManager songsManager;
	private SongsPacksManager songsPacksManager;
	private ResultsList results;
	#endregion

	[Serializable]
	private class ResultsList
	{
		public List<Result> Items = new List<Result>();
	}

	#region Properties
	public static GameManager Instance
	{
		get
		{
			if (!instance)
			{
				GameObject go = new GameObject("GameManager");
				// Marked before the component is added, so Awake, which starts the music, already
				// runs on an object that survives scene loads.
				DontDestroyOnLoad(go);
				instance = go.AddComponent<GameManager>();
			}
			return instance;
		}
	}

	public GameState GameState
	{
		get
		{
			if (object.ReferenceEquals(gameState, null))
			{
				// Loads from PlayerPrefs on first access, or a new GameState when the load gives
				// null.
				gameState = GameState.Load();
			}
			return gameState;
		}
	}

	public Settings GameSettings
	{
		get { return Settings.Instance; }
	}

	public AudioManager Audio
	{
		get { return AudioManager.Instance; }
	}

	public SongsManager SongsManager
	{
		get
		{
			if (object.ReferenceEquals(songsManager, null))
			{
				songsManager = new SongsManager();
			}
			return songsManager;
		}
	}

	public SongsPacksManager SongsPacksManager
	{
		get
		{
			if (object.ReferenceEquals(songsPacksManager, null))
			{
				songsPacksManager = new SongsPacksManager();
			}
			return songsPacksManager;
		}
	}

	public Song ChoosenSong { get; set; }

	public TypeOfGame Game { get; set; }

	public bool IsMultiplayer { get; set; }

	public Torvotor.Games.GPMatch.PlayerStatus PlayerStatus { get; set; }

	public bool FromInvitation { get; set; }

	public bool IsFirsStart { get; set; }

	public bool GameSceneFromSettings { get; set; }

	public GameStatus GameSceneStatus { get; set; }

	/// <summary>
	/// The results of finished Career songs, the best one of each song, saved.
	/// </summary>
	public List<Result> Results
	{
		get
		{
			if (object.ReferenceEquals(results, null))
			{
				// When nothing is loaded, an empty list is used, so Results is never null.
				results = SerializationExtensions.LoadFromPlayerPrefs<ResultsList>(RESULTS_PREFS_KEY) ?? new ResultsList();
			}
			return results.Items;
		}
	}

	/// <summary>
	/// Whether the last result set beat the best result of its song.
	/// </summary>
	public bool RecordBeated { get; private set; }

	/// <summary>
	/// A finished Career song: kept in Results when it is the song's best.
	/// </summary>
	public Result Result
	{
		set
		{
			// Songs are matched by name; for example, with a stored 500 points, 480 leaves
			// RecordBeated false and saves nothing, 500 does the same, and 600 replaces the entry
			// and saves.
			int index = Results.FindIndex(r => r.SongName == value.SongName);
			RecordBeated = index < 0 || value.Points > Results[index].Points;
			if (RecordBeated)
			{
				if (index < 0)
				{
					Results.Add(value);
				}
				else
				{
					Results[index] = value;
				}
				// The results field is non-null here because the Results getter read above has
				// already loaded it.
				results.SaveToPlayerPrefs(RESULTS_PREFS_KEY);
			}
		}
	}
	#endregion

	#region Methods
	void Awake()
	{
		IsFirsStart = true;
		PlayerStatus = Torvotor.Games.GPMatch.PlayerStatus.UNKNOWN;
		if (GameSettings.IsMusicOn)
		{
			Audio.Play(SoundNames.Background, AudioSourceNames.BackgroundAudioSource);
		}
	}

	void Start()
	{
		Piano.Settings.GlobalVolume.SetGlobalVolume(GameSettings.GlobalVolume);
	}

	/// <summary>
	/// Each property read here loads or builds its store if it was not used yet, so every store
	/// gets written.
	/// </summary>
	public void SaveAll()
	{
		GameState.Save();
		GameSettings.Save();
		SongsManager.Save();
		SongsPacksManager.Save();
	}
	#endregion
}
