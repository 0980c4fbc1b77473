/*
 * Describes one leaderboard query, made of an id, a row count, a player scope and a time scope,
 * and holds the ranked users that come back. LoadLeaderboard asks the native side for scores. The
 * reply JSON must then be passed to DecodeLeaderboard, which fills the list that Rank and getUsers
 * return; until that happens both return null.
 */
using System.Collections.Generic;
using SimpleJSON;
using System.Text.RegularExpressions;
using UnityEngine;
using System;

namespace Torvotor.Games {
    public class GPLeaderboard {

        /// <summary>
        /// LoadLeaderboard reads the private range set alongside this field, so assigning this
        /// field later leaves the requested row count unchanged.
        /// </summary>
        public int Range;

        public enum PlayerScope { FRIENDS, ALL}
        public enum TimeScope { TODAY, WEEK, ALLTIME }

        private int range;
        private string id;
        private PlayerScope players;
        private TimeScope time;
        private List<GPUser> rank;

        public GPLeaderboard(string leaderBoardId, int range = 100, PlayerScope players = PlayerScope.ALL, TimeScope time = TimeScope.ALLTIME) {
            this.id = leaderBoardId;
            this.range = range;
            this.Range = range;
            this.players = players;
            this.time = time;
        }

        public string Id {
            get {
                return id;
            }


        }

        public PlayerScope Players {
            get {
                return players;
            }
        }

        public TimeScope Time {
            get {
                return time;
            }
        }

        public List<GPUser> Rank {
            get {
                return rank;
            }

        }

        public void LoadLeaderboard () {
            // Scopes go out as enum names such as "WEEK" and "FRIENDS".
            AndroidGameCenter.RetrieveScores(id, time.ToString(), players.ToString(), range);
        }

        public void SendScore (float score) {
            AndroidGameCenter.ReportScore(id, score);
        }

        public static void ShowDefaultController (string LEADERBOARD_ID = null) {
			// A null id opens nothing.
			if (LEADERBOARD_ID != null)
				AndroidGameCenter.ShowDeafultLeaderboardController (LEADERBOARD_ID);
        }


        public void DecodeLeaderboard (string json) {

            JSONNode _rank = JSON.Parse(json);

            // Each call replaces the previous list rather than appending to it.
            rank = new List<GPUser>();
            for (int i = 0; i < _rank.Count; i++) {
                string myRank = _rank[i]["rank"].ToString();
                // Every non-digit character is stripped before parsing, so a quoted "12" or "12th"
                // becomes 12 and a minus sign is lost. A rank with no digits leaves an empty
                // string, and int.Parse then throws FormatException.
                string onlyDigits = Regex.Replace(myRank, "[^0-9]+", string.Empty);
                int buffor = int.Parse(onlyDigits);
                GPUser user = new GPUser((string)_rank[i]["name"], (string)_rank[i]["id"], buffor, _rank[i]["value"].AsFloat, (string)_rank[i]["formatedValue"], (string)_rank[i]["iconURL"]);
                rank.Add(user);
            }
            
        }

        /// <summary>
        /// Returns the same list as Rank, but logs a warning when nothing has been decoded yet.
        /// </summary>
        public List<GPUser> getUsers () {
            if (rank != null)
                return rank;
            else Debug.LogWarning("Rank is null");
            return null;
        }
    }
}
