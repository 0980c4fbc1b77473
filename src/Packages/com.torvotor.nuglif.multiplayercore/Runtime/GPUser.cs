/*
 * Holds a player as the Google Play plugin reports them: name, id, icon address and a leaderboard
 * score. All of these are fixed at construction except the avatar.
 */
using UnityEngine;

namespace Torvotor.Games
{
    public class GPUser
    {
        private string name;
        private string id;
        private string iconPath;
        private Texture2D avatar;
        private GPScore score;

        /// <summary>
        /// rank, value and formatedValue become the player's GPScore. Users read from a plain
        /// player list get rank 0, no points and empty text.
        /// </summary>
        public GPUser(string name, string id, int rank, float value, string formatedValue, string iconUrl)
        {
            this.name = name;
            this.id = id;
            this.iconPath = iconUrl;
            this.score = new GPScore(rank, value, formatedValue);
        }

        public string Name { get { return name; } }

        public string Id { get { return id; } }

        public string IconPath { get { return iconPath; } }

        /// <summary>
        /// Null until it is set. GamePlatform sets it once the icon image download has ended.
        /// </summary>
        public Texture2D Avatar
        {
            get { return avatar; }
            set { avatar = value; }
        }

        public GPScore Score { get { return score; } }
    }

    public class GPScore
    {
        private int rank;
        private float points;
        private string formatedPoints;

        public GPScore(int rank, float points, string formatedPoints)
        {
            this.rank = rank;
            this.points = points;
            this.formatedPoints = formatedPoints;
        }

        public int Rank { get { return rank; } }

        public float Points { get { return points; } }

        public string FormatedPoints { get { return formatedPoints; } }
    }
}
