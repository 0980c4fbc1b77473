using System;
using Torvotor.Utils;

/// <summary>
/// The player's progress: notes, rank points, ads and rate-us flags, counters. Saved in PlayerPrefs.
/// </summary>
[Serializable]
public class GameState
{
	public enum Ranks { NEMO = 1, AMATEUR, ADVANCE_AMATEUR, FAN, HOT_MUSIC_FAN, SPECJALIST, PROFESSIONAL, PROFESSOR, LIKE_MOZART, NEW_GENIUS }

	private const string PREFS_KEY = "GameState";

	public int NotesPoints;
	public int CurrentNotesPointsOnCounter;
	public int RankPoints;
	public bool ShowAds = true;
	public bool RateUs = true;
	public int RateUsCounter;
	public int BoughtSongs;
	public int Mistakes;
	public int UnlockedAchievements;
	public int WonGames;
	public int LostGames;
	/// <summary>The day (yyyy-MM-dd) the daily reward was last taken.</summary>
	public string DailyRewardDay = "";

	/// <summary>
	/// The rank reached: rank n needs the points of every rank below it (POINTS_TABLE[0..n-1] summed).
	/// </summary>
	public Ranks CurrentRank
	{
		get
		{
			int[] table = Constants.PointsTuUnlockRank.POINTS_TABLE;
			int rank = 1;
			int needed = table[0] + table[1];
			while (rank < table.Length - 1 && RankPoints >= needed)
			{
				rank++;
				if (rank < table.Length)
				{
					needed += table[rank];
				}
			}
			return (Ranks)rank;
		}
	}

	public static GameState Load()
	{
		return SerializationExtensions.LoadFromPlayerPrefs<GameState>(PREFS_KEY) ?? new GameState();
	}

	public void Save()
	{
		this.SaveToPlayerPrefs(PREFS_KEY);
	}
}
