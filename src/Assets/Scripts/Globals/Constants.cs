/*
 * Holds fixed game settings in nested static classes: ad placement names and ID strings, UI
 * colours, gameplay tuning values, scene names, rank point thresholds, achievement thresholds and
 * IDs, and song counts per difficulty. Every member is const or static, so callers read them
 * through the class path, such as Constants.Levels.GAME, without creating an instance. The only
 * computed value is the rank point total, which is derived from the threshold table.
 */
using UnityEngine;
using System.Linq;

public class Constants {

	/// <summary>
	/// Określa czy to jest wersja PRO
	/// </summary>
	public const bool IS_PRO = false;
	/// <summary>
	/// ID w panelu UnityAds
	/// </summary>
	public const string ID_ANDROID_ADS = "YOUR_UNITY_ADS_ANDROID_GAME_ID";
	public const string ID_IOS_ADS = "YOUR_UNITY_ADS_IOS_GAME_ID";

	public class Ads
	{
        /// <summary>
        /// Nazwa reklamy video z nagrodą 
        /// </summary>
        public const string REWARDED_ADS_ID = "rewardedVideo";

        /// <summary>
        /// Domyślna nazwa reklamy video (bez nagrody)
        /// </summary>
        public const string DEFAULT_ADS_ID = "video";

        public const string FULL_AD_ANDROID = "YOUR_ADMOB_INTERSTITIAL_ANDROID_ID";

        public const string FULL_AD_IOS = "";

        public const string BANNER_ANDROID = "YOUR_ADMOB_BANNER_ANDROID_ID";

        public const string BANNER_IOS = "";
    }

	public class Colors
	{
		/// <summary>
		/// Each channel is written as a 0–255 value divided by 255 because Unity's Color takes
		/// floats from 0 to 1. For example, 204/255 ≈ 0.8 and 43/255 ≈ 0.17. These are static
		/// fields, not const or readonly, so any code can reassign them at runtime.
		/// </summary>
		public static Color whitePianoKeyColor = new Color(204.0f / 255.0f, 162.0f / 255.0f, 43.0f / 255.0f);
		public static Color blackPianoKeyColor = new Color(128.0f / 255.0f, 112.0f / 255.0f, 87.0f / 255.0f); 
		/// <summary>
		/// The fourth argument is alpha: 194/255 ≈ 0.76, so this colour is partly transparent. The
		/// float casts make the division floating-point; integer division 194/255 would give 0 and
		/// a fully transparent colour.
		/// </summary>
		public static Color selectedSongRowColor = new Color(206.0f / 255.0f, 151.0f/ 255.0f, 24.0f/ 255.0f, (float)194/(float)255);
	}
	/// <summary>
	/// Inne
	/// </summary>
	public class Others
	{
		/// <summary>
		/// Czas poruszania klawiatury na początku gry
		/// </summary>
		public const float MOVE_KEYBOARD_TIME = 2.8f;

		/// <summary>
		/// Wartość procentowa uznania poprawności utworu
		/// </summary>
		public const float CORRECTNESS_PERFECT_SONG = 80.0f;

		/// <summary>
		/// Głośność przycisków
		/// </summary>
		public const float BUTTONS_VOLUME = 0.15f;

		public const int ADS_REWARD = 150;
		public const int DAILY_REWARD = 50;
		public const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";

		public static string LINK_PRO = "market://details?id=pl.torvotor.pianobachpro";
		public const string LINK_MARKET = "https://play.google.com/store/apps/details?id=pl.torvotor.pianobach";

		public const string PRO_PACKAGE_NAME = "pl.torvotor.pianobachpro";
	}

	/// <summary>
	/// Wszystkie nazwy poziomów jako stałe wyrażenia
	/// </summary>
	public class Levels 
	{
		public const string MENU = "MainMenuScene";
		public const string GAME = "GameScene";
		public const string SCORES = "ScoresScene";
		public const string SETTINGS = "SettingsScene";
		public const string LOADING = "LoadingScene";
		public const string SHOP = "ShopScene";
		public const string MULTIPLAYER = "MultiplayerScene";
		public const string FOLDER = "FolderScene";
		public const string MOREAPPS = "MoreAppsScene";
		public const string TUTORIALS = "TutorialsScene";
		public const string TRACKS = "TracksScene";
		public const string SPLASH_SCREEN = "SplashScreenScene";
	}

	public class PointsTuUnlockRank {
		public const int NEMO = 1000;
		public const int AMATEUR = 2000;
		public const int ADVANCE_AMATEUR = 3000;
		public const int FAN = 4000;
		public const int HOT_MUSIC_FAN = 5000;
		public const int SPECJALIST = 6000;
		public const int PROFESSIONAL = 7000;
		public const int PROFESSOR = 8000;
		public const int LIKE_MOZART = 9000;
		public const int NEW_GENIUS = 10000;

		/// <summary>
		/// The entries go up in steps of 1000, from a leading 0 to NEW_GENIUS at 10000, which gives
		/// eleven entries in all. The readonly modifier fixes only the array reference, so code can
		/// still overwrite individual elements.
		/// </summary>
		public static readonly int[] POINTS_TABLE = new[] {0, NEMO, AMATEUR, ADVANCE_AMATEUR, FAN, HOT_MUSIC_FAN, 
			 SPECJALIST, PROFESSIONAL, PROFESSOR, LIKE_MOZART, NEW_GENIUS};
		
		/// <summary>
		/// The total is recalculated with LINQ Sum on every read, not cached. With the current
		/// values it is 0 + 1000 + 2000 + … + 10000 = 55000. It will change if any threshold or
		/// element of POINTS_TABLE changes.
		/// </summary>
		public static int MAX_POINTS {
			get {
				return POINTS_TABLE.Sum();
			}
		}
	}

	public class Achievements {
		public const int COMPLETED_ON_EASY = 1;
		public const int COMPLETED_ON_NORMAL = 2;
		public const int COMPLETED_ON_HARD = 1;

		/// <summary>
		/// The numeric thresholds in this class pair by name and suffix with the ID_ strings below.
		/// For example, ARTIST_1, ARTIST_2 and ARTIST_3 (2, 4, 6) match ID_ARTIST_1, ID_ARTIST_2
		/// and ID_ARTIST_3.
		/// </summary>
		public const int SHOPAHOLIC = 1;

		public const int ARTIST_1 = 2;
		public const int ARTIST_2 = 4;
		public const int ARTIST_3 = 6;

		public const int AMATEUR_1 = 10;
		public const int AMATEUR_2 = 50;
		public const int AMATEUR_3 = 100;

		public const string ID_MUSICIAN_1 = "YOUR_ACHIEVEMENT_MUSICIAN_1_ID";
		public const string ID_MUSICIAN_2 = "YOUR_ACHIEVEMENT_MUSICIAN_2_ID";
		public const string ID_MUSICIAN_3 = "YOUR_ACHIEVEMENT_MUSICIAN_3_ID";

		public const string ID_MASTER_1 = "YOUR_ACHIEVEMENT_MASTER_1_ID";
		public const string ID_MASTER_2 = "YOUR_ACHIEVEMENT_MASTER_2_ID";
		public const string ID_MASTER_3 = "YOUR_ACHIEVEMENT_MASTER_3_ID";

		public const string ID_SHOPAHOLIC = "YOUR_ACHIEVEMENT_SHOPAHOLIC_ID";

		public const string ID_ARTIST_1 = "YOUR_ACHIEVEMENT_ARTIST_1_ID";
		public const string ID_ARTIST_2 = "YOUR_ACHIEVEMENT_ARTIST_2_ID";
		public const string ID_ARTIST_3 = "YOUR_ACHIEVEMENT_ARTIST_3_ID";

		public const string ID_AMATEUR_1 = "YOUR_ACHIEVEMENT_AMATEUR_1_ID";
		public const string ID_AMATEUR_2 = "YOUR_ACHIEVEMENT_AMATEUR_2_ID";
		public const string ID_AMATEUR_3 = "YOUR_ACHIEVEMENT_AMATEUR_3_ID";
	}

	public class SongsCount 
	{
		/// <summary>
		/// Each difficulty currently has 3 songs, which makes 9 across easy, normal and hard.
		/// </summary>
		public const int EASY_SONGS_COUNT = 3;
		public const int NORMAL_SONGS_COUNT = 3;
		public const int HARD_SONGS_COUNT = 3;
	}
}
