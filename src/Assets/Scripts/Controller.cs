/*
 * A test MonoBehaviour that registers platform callbacks in Start and drives sign-in, matchmaking,
 * leaderboard and achievement calls from UI buttons. Every leaderboard call uses one preconfigured
 * GPLeaderboard. Authentication is started by a button and not at startup, so the handlers are
 * already registered when results arrive. The handlers log what they receive, and for achievement
 * images they create scene objects to display them.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Torvotor.Games;
using System.Collections.Generic;

public class Controller : MonoBehaviour {

    /// <summary>
    /// Must be assigned in the inspector, because PlatformReady writes to it without a null check.
    /// </summary>
    public Text DebugText;

    /// <summary>
    /// One leaderboard descriptor built from an ID, the value 100 and the all-players, all-time
    /// scopes. Both loading and score reporting reuse it.
    /// </summary>
    GPLeaderboard l = new GPLeaderboard("pl.torvotor.overall", 100, GPLeaderboard.PlayerScope.ALL, GPLeaderboard.TimeScope.ALLTIME);

	// Use this for initialization
	void Start () {
        // Handlers are registered here in Start, so results that arrive before Start has run have
        // no receiver in this class.
        GamePlatform.Instance.OnPlatformReady = PlatformReady;
        GamePlatform.Instance.OnLeaderboardLoaded = LeaderboardLoaded;
        GamePlatform.Instance.OnScoresSended = ScoresSended;
        GamePlatform.Instance.OnAchievementsLoaded = AchievementLoaded;
        GamePlatform.Instance.OnAchievementsSave = AchievmentsSave;
    }

	public void Login() {
        GamePlatform.Instance.AuthenticateLocalPlayer(true);
    }


    public void FindMatch()
    {
        GamePlatform.Instance.Match.FindMatch();
    }

    public void ShowAchievements() {
        GamePlatform.Instance.ShowDefaultAchievmentController();
	}

	public void ShowLeaderboard() {
        GamePlatform.Instance.ShowDefaultLeaderboardController();
	}

	public void ShowGameCenter() {
		GamePlatform.Instance.ShowDefaultController ();
	}

	public void LoadAchievments() {
		GamePlatform.Instance.LoadAchievements ();
	}

    public void ResetAchievments () {
        GPAchievement.ResetAchievments();
    }

	public void LoadLeaderboard() {
        GamePlatform.Instance.LoadLeaderboard(l);
	}

	public void SendScore() {
        // Reports 1000 to the board described by l. The outcome arrives in ScoresSended.
        GamePlatform.Instance.SendScores(1000, l);
	}


	public void GetUserRank() {
        // Logs the rank of the local user's global score and of the friends score as the platform
        // holds them now. Nothing is requested from the server here.
        Debug.Log(GamePlatform.Instance.LocalUserGlobalScore.Rank);
        Debug.Log(GamePlatform.Instance.LocalUserFriendsScore.Rank);
	}

    public void PlatformReady (bool state) {
        Debug.Log("Platform ready:" + state);
        DebugText.text = "Platform ready:" + state;
        if (state) {
        }
        
    }

	public void LeaderboardLoaded(GPLeaderboard leaderboard) {
		Debug.Log ("leaderboard loaded");
		Debug.Log ("id: " + leaderboard.Id);
		Debug.Log ("plalyer scope: " + leaderboard.Players.ToString ());
		Debug.Log ("range: " + leaderboard.Range);
		Debug.Log ("time scope: " + leaderboard.Time.ToString ());
		Debug.Log ("user  count in rank:" + leaderboard.Rank.Count);
        
		foreach (GPUser user in leaderboard.Rank) {
            Debug.Log ("user:");
			Debug.Log ("name: " + user.Name);
			Debug.Log ("id: " + user.Id);
			Debug.Log ("rank: " + user.Score.Rank);
			Debug.Log ("points: " + user.Score.Points);
			Debug.Log ("local points: " + user.Score.FormatedPoints);
        }
	}

	public void ScoresSended(bool state) {
		Debug.Log ("scores saved: " + state);
	}

	public void AchievementLoaded() {
        Debug.Log ("Achievements loaded");
        foreach (KeyValuePair<string,GPAchievement> achievement in GamePlatform.Instance.Achievements) {
            // Registers imgReady on each achievement, so every image that becomes ready is passed
            // to it.
            achievement.Value.OnImageReady = imgReady;
			Debug.Log ("Achievement");
			Debug.Log ("id: " + achievement.Value.Id);
			Debug.Log ("completed: " + achievement.Value.Completed);
			Debug.Log ("Description: " + achievement.Value.Description);
		}
	}
    public void imgReady (GPAchievement a) {
        Debug.Log("Image Ready!!!!");
        Debug.Log("Obrazek: " + a.Image);

        // new GameObject() already places an object in the scene. Instantiate then creates a
        // separate copy, and the RawImage below goes on g.
        GameObject g = new GameObject();
        Instantiate<GameObject>(g);
       
         
        RawImage img;
        // Reuses an existing RawImage if g has one and adds one otherwise. The condition relies on
        // Unity's bool conversion for components, which treats a missing component as false.
        if (!(img = g.GetComponent<RawImage>())) {
            img = g.AddComponent<RawImage>();
        }
        Debug.Log("Renderer: " + img);
        img.texture = a.Image;
    }

    public void AchievmentsSave (bool state) {
        Debug.Log ("Achievment saved:" + state);
        // A successful save triggers a reload, so AchievementLoaded logs the updated set.
        if(state)
            GamePlatform.Instance.LoadAchievements();
    }

    public void DataRecived () {
        Debug.Log ("Data recived");
    }

    public void StateChanged () {
        Debug.Log ("State changed");
    }

    public void OnError() {
        Debug.LogError ("Error");
    }
}
