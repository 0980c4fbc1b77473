using System;
using System.Linq;
using Midi.Helpers;
using Torvotor.Midi;
using UnityEngine;

/// <summary>
/// The song catalogue (Resources/Songs/SongsList) with the purchased and played flags saved in PlayerPrefs.
/// Free songs (price 0) are purchased from the start; the others come with their pack.
/// </summary>
public class SongsManager
{
	#region Fields
	private const string SONGS_LIST_PATH = "Songs/SongsList";
	private const string PURCHASED_KEY = "SongPurchased_";
	private const string PLAYED_KEY = "SongPlayed_";
	#endregion

	#region Properties
	/// <summary>Songs in the order of the list.</summary>
	public SongHelper_v2[] Songs { get; private set; }

	/// <summary>Songs by difficulty, the purchased ones first (in list order within each group).</summary>
	public SongHelper_v2[] SortedSongs { get; private set; }
	#endregion

	public SongsManager()
	{
		string[] lines = Resources.Load<TextAsset>(SONGS_LIST_PATH).text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
		Songs = lines.Skip(1).Select(line => line.Split(';')).Select(row => new SongHelper_v2 {
			SongName = row[0],
			Author = row[1],
			Time = row[2],
			DifficultyLevel = (Difficulty.SongsDifficultyLevel)Enum.Parse(typeof(Difficulty.SongsDifficultyLevel), row[3]),
			Price = Int32.Parse(row[4]),
			Pack = Int32.Parse(row[5])
		}).ToArray();
		foreach (SongHelper_v2 song in Songs)
		{
			song.Purchased = song.Price == 0 || PlayerPrefs.GetInt(PURCHASED_KEY + song.SongName) == 1;
			song.Played = PlayerPrefs.GetInt(PLAYED_KEY + song.SongName) == 1;
		}
		Sort();
	}

	public void Sort()
	{
		SortedSongs = Songs.OrderBy(s => s.DifficultyLevel).ThenBy(s => !s.Purchased).ToArray();
	}

	/// <summary>The purchased song after the given one in SortedSongs; after the last comes the first.</summary>
	public SongHelper_v2 TakeNextSong(Song song)
	{
		int index = Array.FindIndex(SortedSongs, s => s.SongName == song.Helper.SongName);
		for (int i = 1; i <= SortedSongs.Length; i++)
		{
			SongHelper_v2 next = SortedSongs[(index + i) % SortedSongs.Length];
			if (next.Purchased)
				return next;
		}
		return song.Helper;
	}

	/// <summary>Marks a song as finished (its tick on the lists) and saves at once.</summary>
	public void SetSongAsPlayed(Song song)
	{
		Songs.First(s => s.SongName == song.Helper.SongName).Played = true;
		Save();
	}

	public void SetItemToPurchased(string title)
	{
		Songs.First(s => s.SongName == title).Purchased = true;
	}

	public void Save()
	{
		foreach (SongHelper_v2 song in Songs)
		{
			PlayerPrefs.SetInt(PURCHASED_KEY + song.SongName, song.Purchased ? 1 : 0);
			PlayerPrefs.SetInt(PLAYED_KEY + song.SongName, song.Played ? 1 : 0);
		}
		PlayerPrefs.Save();
	}
}
