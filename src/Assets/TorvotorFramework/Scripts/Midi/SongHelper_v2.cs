using System;
using Midi.Helpers;

namespace Midi.Helpers
{
	public static class Difficulty
	{
		public enum SongsDifficultyLevel
		{
			Easy, Normal, Hard
		}
	}

	public static class TimeStringToTimeInSecondsConverter
	{
		/// <summary>"m:ss" to seconds.</summary>
		public static int Convert(string time)
		{
			string[] parts = time.Split(':');
			return Int32.Parse(parts[0]) * 60 + Int32.Parse(parts[1]);
		}
	}
}

namespace Torvotor.Midi
{
	/// <summary>
	/// One song of the catalogue (a row of Resources/Songs/SongsList) with its saved flags.
	/// </summary>
	public class SongHelper_v2
	{
		public string SongName { get; set; }
		public string Author { get; set; }
		/// <summary>Length as "m:ss".</summary>
		public string Time { get; set; }
		public Difficulty.SongsDifficultyLevel DifficultyLevel { get; set; }
		/// <summary>Price in notes; 0 = free.</summary>
		public int Price { get; set; }
		public int Pack { get; set; }
		public bool Purchased { get; set; }
		public bool Played { get; set; }
	}
}
