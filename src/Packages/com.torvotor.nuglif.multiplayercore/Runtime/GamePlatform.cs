/*
 * Requests go out through AndroidGameCenter without using any return value. Results come back as
 * plugin messages to the private methods at the end, which decode the JSON or flag text, update
 * the state held here and raise the matching Action if it is set. Leaderboard answers bring no id
 * of their own, so they are labelled with the id saved by the request that asked for them, and a
 * newer request overwrites that id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

namespace Torvotor.Games
{
    /// <summary>
    /// Google Play games for the game: sign-in, leaderboards, achievements, matches. Calls the plugin through AndroidGameCenter;
    /// the plugin answers by messages to this object (named "GamePlatform"), which become the callbacks below. Kept across scenes.
    /// </summary>
    public class GamePlatform : MonoBehaviour
    {
        #region Fields
        /// <summary>
        /// Set by Instance. Unity's bool test there is false for a destroyed component, so a
        /// destroyed instance is replaced by a new object.
        /// </summary>
        private static GamePlatform instance;

        /// <summary>
        /// True only from signedIn until signInFailed, signInRequired or signedOut. Nothing else
        /// changes it.
        /// </summary>
        private bool isPlayerConnected;
        private GPUser player;
        private GPMatch.GPMatch match;
        private Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();
        /// <summary>
        /// The board last passed to LoadLeaderboard. leaderboardLoaded takes its id and player
        /// scope to label the answer, then replaces it with the decoded board.
        /// </summary>
        private GPLeaderboard leaderboard;
        /// <summary>
        /// Saved by LoadFriendsWorldsScore for the friends and world answers, which bring no id.
        /// </summary>
        private string friendsWorldLeaderboardId;
        /// <summary>
        /// Rank 0, no points and empty text until a decoded leaderboard of the matching scope
        /// contains the signed-in player.
        /// </summary>
        private GPScore localUserGlobalScore = new GPScore(0, 0, string.Empty);
        private GPScore localUserFriendsScore = new GPScore(0, 0, string.Empty);

        public Action<bool> OnPlatformReady;
        public Action OnSignInError;
        public Action<int> OnGotResultError;
        public Action OnGotAvatar;
        public Action<GPLeaderboard> OnLeaderboardLoaded;
        public Action<GPLeaderboard> OnFriendsScoreLoaded;
        public Action<GPLeaderboard> OnWorldScoreLoaded;
        public Action<bool> OnScoresSended;
        public Action OnAchievementsLoaded;
        public Action<bool> OnAchievementsSave;
        #endregion

        #region Properties
        public static GamePlatform Instance
        {
            get
            {
                if (!instance)
                {
                    GameObject go = new GameObject("GamePlatform");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<GamePlatform>();
                }
                return instance;
            }
        }

        public bool IsPlayerConnected { get { return isPlayerConnected; } }

        public GPUser Player { get { return player; } }

        public GPMatch.GPMatch Match
        {
            get
            {
                if (object.ReferenceEquals(match, null))
                    match = new GPMatch.GPMatch();
                return match;
            }
        }

        public Dictionary<string, GPAchievement> Achievements { get { return achievements; } }

        public GPScore LocalUserGlobalScore { get { return localUserGlobalScore; } }

        public GPScore LocalUserFriendsScore { get { return localUserFriendsScore; } }
        #endregion

        #region Public methods
        public void AuthenticateLocalPlayer(bool silently)
        {
            AndroidGameCenter.AutheticateGame(silently);
        }

        public void Connect()
        {
            AndroidGameCenter.connect();
        }

        public void SignOut()
        {
            AndroidGameCenter.SignOut();
        }

        public void LoadAchievements()
        {
            AndroidGameCenter.loadAchievement();
        }

        public void LoadLeaderboard(GPLeaderboard leaderboard)
        {
            // Must be set before the plugin answers. A second call before then makes the earlier
            // answer carry this newer board's id and scope.
            this.leaderboard = leaderboard;
            leaderboard.LoadLeaderboard();
        }

        public void LoadLeaderboard(string id, GPLeaderboard.PlayerScope players, GPLeaderboard.TimeScope time, int range)
        {
            LoadLeaderboard(new GPLeaderboard(id, range, players, time));
        }

        /// <summary>The friends' and then the world's scores of a leaderboard (OnFriendsScoreLoaded, OnWorldScoreLoaded).</summary>
        public void LoadFriendsWorldsScore(string id)
        {
            friendsWorldLeaderboardId = id;
            AndroidGameCenter.LoadFriendsWorldScores(id);
        }

        public void SendScores(float score, string id)
        {
            AndroidGameCenter.ReportScore(id, score);
        }

        public void SendScores(float score, GPLeaderboard leaderboard)
        {
            leaderboard.SendScore(score);
        }

        public void ShowDefaultController()
        {
            ShowDefaultLeaderboardController();
        }

        /// <summary>The plugin's screen of all leaderboards.</summary>
        public void ShowDefaultLeaderboardController()
        {
            GPLeaderboard.ShowDefaultController(string.Empty);
        }

        public void ShowDefaultAchievmentController()
        {
            GPAchievement.ShowDefaultAchievementController();
        }

        public void InvitePlayers()
        {
            AndroidGameCenter.SelectPlayers(1, 1);
        }

        /// <summary>Sends a message to the opponent of the match.</summary>
        public new void SendMessage(string message)
        {
            // SendMessage is declared new, hiding Component.SendMessage(string). Through a
            // GamePlatform reference it goes to the opponent; through a Component or MonoBehaviour
            // reference it is still Unity's message dispatch.
            Match.sendMessage(message);
        }

        public void sendRequest(RequestType type, string data, Sprite icon, string description, int requestLifetime)
        {
            GPGift.sendRequest(type, icon, data, description, requestLifetime);
        }

        /// <summary>A texture that gets the image at url once it is loaded (then callback).</summary>
        public Texture2D getTextureFromUrl(string url, Action<Texture2D> callback = null)
        {
            // A 40x40 RGBA32 texture is returned at once so callers can show it. loadImage later
            // loads the image into it, which also resizes it.
            Texture2D texture = new Texture2D(40, 40, TextureFormat.RGBA32, false);
            StartCoroutine(loadImage(url, texture, callback));
            return texture;
        }
        #endregion

        #region Private methods
        private IEnumerator loadImage(string url, Texture2D texture, Action<Texture2D> callback)
        {
            WWW www = new WWW(url);
            // Yielding the WWW resumes the coroutine once the download has ended, whether it
            // succeeded or not.
            yield return www;

            if (string.IsNullOrEmpty(www.error))
                www.LoadImageIntoTexture(texture);
            else
                Debug.LogWarning("GamePlatform: cannot load " + url + ": " + www.error);

            // The callback runs after a failed download too, with the image not loaded, so it
            // signals completion, not success.
            if (callback != null)
                callback(texture);
        }

        private GPLeaderboard decodeLeaderboard(string id, GPLeaderboard.PlayerScope players, string json)
        {
            // A fresh board is built with 100 and the three-argument constructor rather than the
            // requested board being filled. The range and time scope given to LoadLeaderboard are
            // therefore not passed on.
            GPLeaderboard board = new GPLeaderboard(id, 100, players);
            board.DecodeLeaderboard(json);
            foreach (GPUser user in board.Rank)
            {
                if (player != null && user.Id == player.Id)
                {
                    // Scope ALL stores the signed-in player's score as the global one. Any other
                    // scope, FRIENDS here, stores it as the friends' one.
                    if (players == GPLeaderboard.PlayerScope.ALL) localUserGlobalScore = user.Score;
                    else localUserFriendsScore = user.Score;
                }
            }
            return board;
        }

        private static List<GPUser> decodeUsers(string json)
        {
            // Expects a JSON array of objects with name, id and iconURL. Each user gets rank 0, no
            // points and empty score text.
            JSONNode users = JSON.Parse(json);
            List<GPUser> list = new List<GPUser>();
            for (int i = 0; i < users.Count; i++)
                list.Add(new GPUser(users[i]["name"], users[i]["id"], 0, 0, string.Empty, users[i]["iconURL"]));
            return list;
        }
        #endregion

        #region Plugin messages
        private void signedIn(string json)
        {
            // The message holds a single user object, wrapped in brackets so decodeUsers reads it
            // as a one-element array. If no user comes out, the [0] index throws.
            player = decodeUsers("[" + json + "]")[0];
            isPlayerConnected = true;

            // OnPlatformReady(true) fires before the avatar exists. OnGotAvatar follows after the
            // icon download ends, even if it failed.
            if (OnPlatformReady != null)
                OnPlatformReady(true);

            getTextureFromUrl(player.IconPath, delegate (Texture2D texture) {
                player.Avatar = texture;
                if (OnGotAvatar != null)
                    OnGotAvatar();
            });
        }

        /// <summary>The sign-in was cancelled (0) or failed (another result code).</summary>
        private void signInFailed(string code)
        {
            isPlayerConnected = false;

            // int.Parse runs only when OnGotResultError is set. A non-integer code then throws
            // before OnPlatformReady(false) is raised.
            if (OnGotResultError != null)
                OnGotResultError(int.Parse(code));
            if (OnPlatformReady != null)
                OnPlatformReady(false);
        }

        private void signInRequired(string message)
        {
            isPlayerConnected = false;

            if (OnSignInError != null)
                OnSignInError();
        }

        private void signedOut(string message)
        {
            isPlayerConnected = false;
        }

        private void achievementsLoaded(string json)
        {
            // Replaces the whole dictionary, so a reference taken earlier from Achievements keeps
            // the old entries.
            achievements = GPAchievement.DecodeAchievements(json);

            if (OnAchievementsLoaded != null)
                OnAchievementsLoaded();
        }

        private void achievementImageLoaded(string json)
        {
            // The message is a JSON object whose path and id go to GPAchievement.
            JSONNode image = JSON.Parse(json);
            GPAchievement.AddImage(image["path"], image["id"]);
        }

        private void achievementsSaved(string state)
        {
            // Only the exact text true counts as success, here and in the other flag messages
            // below.
            if (OnAchievementsSave != null)
                OnAchievementsSave(state == "true");
        }

        private void leaderboardLoaded(string json)
        {
            // Needs LoadLeaderboard to have run first: if leaderboard is still null, reading its
            // Id throws.
            leaderboard = decodeLeaderboard(leaderboard.Id, leaderboard.Players, json);

            if (OnLeaderboardLoaded != null)
                OnLeaderboardLoaded(leaderboard);
        }

        private void friendsScoreLoaded(string json)
        {
            // Both this and worldScoreLoaded use the id of the latest LoadFriendsWorldsScore call.
            GPLeaderboard board = decodeLeaderboard(friendsWorldLeaderboardId, GPLeaderboard.PlayerScope.FRIENDS, json);

            if (OnFriendsScoreLoaded != null)
                OnFriendsScoreLoaded(board);
        }

        private void worldScoreLoaded(string json)
        {
            GPLeaderboard board = decodeLeaderboard(friendsWorldLeaderboardId, GPLeaderboard.PlayerScope.ALL, json);

            if (OnWorldScoreLoaded != null)
                OnWorldScoreLoaded(board);
        }

        private void scoreReported(string state)
        {
            if (OnScoresSended != null)
                OnScoresSended(state == "true");
        }

        private void roomConnected(string status)
        {
            if (Match.OnRoomConnected != null)
                Match.OnRoomConnected((GPMatch.PlayerStatus)Enum.Parse(typeof(GPMatch.PlayerStatus), status));
        }

        private void gotParticipants(string json)
        {
            Match.Participants = decodeUsers(json);

            if (Match.OnGotParticipants != null)
                Match.OnGotParticipants(Match.Participants);
        }

        private void dataReceived(string message)
        {
            if (Match.OnDataReceived != null)
                Match.OnDataReceived(message);
        }

        private void peerLeft(string state)
        {
            if (Match.OnPeerLeft != null)
                Match.OnPeerLeft(state == "true");
        }

        private void dataSent(string state)
        {
            if (Match.OnDataSent != null)
                Match.OnDataSent(state == "true");
        }
        #endregion
    }
}
