/*
 * A static bridge to Java. Its static fields load the MainActivity Java class once and read its
 * static context object, and each method forwards its arguments to a Java method of the same or a
 * similar name on that object. Only checkInvitation returns a value, and the other methods return
 * nothing. The first use of the class runs these initializers, so the Java class must be loadable
 * at that point.
 */
using UnityEngine;
using MiniJSONGP;
using SimpleJSON;

namespace Torvotor.Games
{
    public class AndroidGameCenter 
	{
		/// <summary>
		/// Despite its name, this field holds the Java class and not an activity instance. The
		/// object that receives every call is its static context field.
		/// </summary>
		static private AndroidJavaObject currentActivity =  new AndroidJavaClass("pl.torvotor.googleplayservices.MainActivity");
		/// <summary>
		/// This must be declared after currentActivity, because static field initializers run in
		/// textual order and it reads that field.
		/// </summary>
		static private AndroidJavaObject _cr = currentActivity.GetStatic<AndroidJavaObject> ("context");
		public static void loadAchievement()
		{
			_cr.Call ("loadAchievement");
		}

		public static void incrementAchievement(string id_achievement,int currentStep,bool Immediate =true)
		{
			_cr.Call ("incrementAchievement",id_achievement,currentStep,Immediate);
		}

		public static void unlockAchievement(string id_achievement,bool Immediate =true)
		{
			_cr.Call ("unlockAchievement",id_achievement,Immediate);
		}

		/// <summary>
		/// Every achievement arrives as one string, which is passed through unchanged.
		/// </summary>
		public static void incrementAchievements(string achievements,bool Immediate =true) 
		{
			_cr.Call ("incrementAchievements",achievements,Immediate);
		}

        public static void unlockAchievements (string achievements, bool Immediate = true) {
            _cr.Call("unlockAchievements", achievements, Immediate);
        }

        public static void SaveAchievements (string achievements, bool Immediate = true) {
            _cr.Call("saveAchievements", achievements, Immediate);
        }

        public static void ShowDeafultAchievementController() {
			_cr.Call ("showDefaultAchievementController");
		}

		public static void LoadFriendsWorldScores(string ID) {
			_cr.Call ("loadFriendsWorldScore", ID);
		}

		/// <summary>
		/// The Java method receives ID, time, players and then the limit. The limit defaults to 5.
		/// </summary>
		public static void RetrieveScores  (string ID, string time,string players, int maxRestult = 5)
		{
			_cr.Call ("loadLeaderboard", ID,time,players,  maxRestult);
		}



		
		/// <summary>
		/// score is passed as a float, so the Java method receives a float argument.
		/// </summary>
		public static void ReportScore  (string id, float score, bool Immediate = true)
		{
			_cr.Call ("reportScore", id, score, Immediate);
		}
		
		public static void ShowDeafultLeaderboardController(string leaderboard_id)
		{
			_cr.Call ("showDefaultLeaderboardController", leaderboard_id);
		}
		
		public static void getMyRank(string ID_LEADERBOARD)
		{
			_cr.Call ("getMyRank", ID_LEADERBOARD);
		}

        /// <summary>
        /// Maps to startQuickGame. The defaults ask for exactly one opponent.
        /// </summary>
        public static void FindMatch(int minOpponents = 1, int maxOpponents = 1) {
            _cr.Call("startQuickGame", minOpponents, maxOpponents);
        }

        public static void SelectPlayers(int minPlayer = 1, int maxPlayer = 3)
        {
            _cr.Call("selectFriends", minPlayer, maxPlayer);
        }

        public static void sendMessageToOtherPlayer (string message) {
            _cr.Call("sendMessage", message);
        }

        public static void leaveMatch () {
            _cr.Call("disconnect");
        }

        public static void getParticipants () {
            _cr.Call("getParticipants");
        }

        public static bool checkInvitation() {
            // Blocks until Java returns and hands back its boolean directly.
            return _cr.Call<bool>("checkInvitation");
        }

        public static void getFriends () {

        }

        public static void AuthenticatePlayer() {
			_cr.Call ("AuthenticatePlayer");
		}

        public static void AutheticateGame(bool silentlyConnect) {
            _cr.Call("AuthenticateGame", silentlyConnect);
        }

        public static void getPlayer () {
            _cr.Call("getPlayer");
        }
	   
		public static void connect()
		{
			_cr.Call ("connect");
		}
		
		public static void SignOut() {
			_cr.Call ("SignOut");
		}

		public static void sendRequest (int type, string data,string description, int reqestLifetimeDays, string icon) {
			// The argument order differs from the C# signature: lifetime days are sent before
			// description and icon.
			_cr.Call("sendRequest", type, data, reqestLifetimeDays, description, icon);
		}

	}
}
