/*
 * A test MonoBehaviour that wires platform and match events to its own handlers in Awake and then
 * requests sign-in, so that its public button methods can drive leaderboards, achievements,
 * requests and real-time matches. Results come back asynchronously through those handlers, and not
 * as return values. Most handlers only log what they get, while a few write into scene objects
 * found by name (Canvas, Img/Image, Message). Every handler must be assigned before
 * AuthenticateLocalPlayer runs, so that the events raised by sign-in find a receiver.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Torvotor.Games;
using System;

public class AndroidController : MonoBehaviour {

    /// <summary>
    /// This one leaderboard ID is used by every leaderboard call here, so loading, showing,
    /// reporting and friends-score requests all address the same board.
    /// </summary>
    private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
    private const string URL = "https://images.example/avatar.png";
    /// <summary>
    /// The icon sent with gift and wish requests. It is assigned in the inspector.
    /// </summary>
    public Sprite sprite;

    private void Awake()
    {
        // Awake runs before Start and before any button can be pressed. Each assignment uses =, so
        // it replaces any handler registered earlier instead of adding one.
        GamePlatform.Instance.OnPlatformReady = PlatformReady;
        GamePlatform.Instance.OnLeaderboardLoaded = LeaderboardLoaded;
        GamePlatform.Instance.OnScoresSended = ScoresSended;
        GamePlatform.Instance.OnAchievementsLoaded = AchievementLoaded;
        GamePlatform.Instance.OnAchievementsSave = AchievmentsSave;

        GamePlatform.Instance.Match.OnDataReceived = DataReceived;
        GamePlatform.Instance.Match.OnDataSent = DataSent;
        GamePlatform.Instance.Match.OnError = OnError;
        GamePlatform.Instance.Match.OnRoomConnected = RoomConnected;
        GamePlatform.Instance.Match.OnPeerLeft = OnPeerLeft;
        GamePlatform.Instance.OnGotResultError = errorCode;
        GamePlatform.Instance.OnGotAvatar = GetPicture;
        // This is called last, after every handler above is in place, so the events it triggers,
        // such as platform-ready and avatar, already have receivers.
        GamePlatform.Instance.AuthenticateLocalPlayer(true);
    }

    // Use this for initialization
    void Start () {
    }

	public void Login() {
        GamePlatform.Instance.Connect();
    }

    public void LoadAchievement () {
        GamePlatform.Instance.LoadAchievements();
    }

    public void showAchievement () {
        GPAchievement.ShowDefaultAchievementController();
    }

    public void LoadLeaderboard () {
        // Requests up to 100 entries for all players and all time. The data arrives later in
        // LeaderboardLoaded.
        GamePlatform.Instance.LoadLeaderboard(LEADERBOARD_ID, GPLeaderboard.PlayerScope.ALL, GPLeaderboard.TimeScope.ALLTIME, 100);
    }

    public void showLeaderboard () {
        GPLeaderboard.ShowDefaultController(LEADERBOARD_ID);
    }

    public void reportScore () {
        // Reports a fixed 500 points. Success or failure comes back as a bool in ScoresSended.
        GamePlatform.Instance.SendScores(500, LEADERBOARD_ID);
    }

    public void unlockAchievement () {
    }

    public void sendMessage () {
        GamePlatform.Instance.SendMessage("WIADOMOSC OBY DOSZLA");
    }

    public void FindMatch () {
        GamePlatform.Instance.Match.FindMatch();
    }

    public void InviteFriends () {
        GamePlatform.Instance.InvitePlayers();
    }

    public void GetPicture () {
        // GameObject.Find needs an active object named Canvas, and Transform.Find needs a child at
        // the path Img/Image. If either is missing, the chain throws before the texture is set.
        RawImage img = GameObject.Find("Canvas").transform.Find("Img/Image").GetComponent<RawImage>();
        // Runs as the OnGotAvatar handler and takes the avatar from the platform's Player, since
        // the event passes no argument.
        img.texture = GamePlatform.Instance.Player.Avatar;
    }

    public void LeaveRoom () {
        GamePlatform.Instance.Match.LeaveMatch();
    }

    public void getScores () {
        GamePlatform.Instance.LoadFriendsWorldsScore(LEADERBOARD_ID);
    }

    public void getMyrank () {
    }

    public void sendGift () {
        // Gift and wish requests differ only in their RequestType, text and title. Both pass the
        // inspector sprite and the value 7.
        GamePlatform.Instance.sendRequest(RequestType.GIFT, "Masz 20 ton zlota, oddasz z odsetkami", sprite, "GIFT GIFT",7) ;
    }

    public void sendWish () {
        GamePlatform.Instance.sendRequest(RequestType.WISH, "Chce 20 ton zlota", sprite, "WISH WISH", 7);
    }


    /// <summary>
    /// Allocates a 40x40 RGBA32 texture without mipmaps and starts loadImage to fill it. The method
    /// returns that texture object at once, while the download completes on later frames.
    /// </summary>
    private Texture2D getTextureFromUrl(string URL) {
        Debug.Log(URL);
        Texture2D _texture = new Texture2D(40,40,TextureFormat.RGBA32,false);
        StartCoroutine(loadImage(URL, _texture, delegate (Texture2D texture) {
            if (texture == null) {
                Debug.LogWarning("Texture is null");
                _texture = Texture2D.blackTexture;
            } else {
                _texture = texture;
            }
                

        }));

        return _texture;
    }

    /// <summary>
    /// This coroutine yields on the WWW request until the download finishes, then decodes the image
    /// into the given texture. Decoding resizes the texture to the image's dimensions. With a null
    /// URL it skips the download, and the callback receives the texture it was given, unchanged.
    /// </summary>
    IEnumerator loadImage(string URL, Texture2D texture, System.Action<Texture2D> callback)
    {
        WWW www = null;
        Texture2D tex = Texture2D.blackTexture;
        if (URL != null)
        {
            www = new WWW(URL);
            yield return www;

            www.LoadImageIntoTexture(texture);
        }

        callback(texture);
    }

    /// <summary>
    /// Handler for OnGotResultError. It only logs the numeric code.
    /// </summary>
    public void errorCode (int code) {
        Debug.Log(code);
    }

    public void PlatformReady(bool state) {
        Debug.Log("Platform ready:" + state);
        if (state) {
        }

    }

    /// <summary>
    /// Logs the loaded board's settings, then one block per ranked user. An empty Rank list logs
    /// only the header lines.
    /// </summary>
    public void LeaderboardLoaded(GPLeaderboard leaderboard) {
        Debug.Log("leaderboard loaded");
        Debug.Log("id: " + leaderboard.Id);
        Debug.Log("plalyer scope: " + leaderboard.Players.ToString());
        Debug.Log("range: " + leaderboard.Range);
        Debug.Log("time scope: " + leaderboard.Time.ToString());
        Debug.Log("user  count in rank:" + leaderboard.Rank.Count);

        foreach (GPUser user in leaderboard.Rank) {
            Debug.Log("user:");
            Debug.Log("name: " + user.Name);
            Debug.Log("id: " + user.Id);
            Debug.Log("rank: " + user.Score.Rank);
            Debug.Log("points: " + user.Score.Points);
            Debug.Log("local points: " + user.Score.FormatedPoints);
            Debug.Log("icon url: " + user.IconPath);
        }
    }

	public void ScoresSended(bool state) {
		Debug.Log ("scores saved: " + state);
	}

	public void AchievementLoaded() {
        Debug.Log ("Achievements loaded");
        // Reads the platform's shared Achievements dictionary, not a parameter, so it shows
        // whatever the last load stored.
        foreach (KeyValuePair<string,GPAchievement> achievement in GamePlatform.Instance.Achievements) {
            Debug.Log("Achievement");
            Debug.Log("id: " + achievement.Value.Id);
            Debug.Log("Description: " + achievement.Value.Description);
        }
    }

    public void AchievmentsSave(bool state) {
        Debug.Log("Achievment saved:" + state);
        // After a successful save, achievements are reloaded so the updated set can be logged
        // again by AchievementLoaded.
        if (state)
            GamePlatform.Instance.LoadAchievements();
    }

    public void PlayerConnected(bool state) {
        Debug.Log("Player connecetd: " + state);
        if (state) {
            
        }
    }

    public void OnError(string error) {
        // Handler for Match.OnError. The error text it receives is not written to the log.
        Debug.LogError("Error");
    }

    public void CheckInvitation() {
        Debug.Log("Zaproszenie: " + GamePlatform.Instance.Match.CheckInvitation());
    }

    public void RoomConnected(GPMatch.PlayerStatus status) {
        // Shows the name of the status enum value in the Text component of the object named
        // Message, which must exist in the scene.
        GameObject.Find("Message").GetComponent<Text>().text = status.ToString();
    }

    public void ConnectedToRoom(bool state) {
        if (state) {

        } else {

        }
    }

    public void RoomLeft(bool state) {
        if(state) {

        } else {

        }
    }
    public void PeerConnected(bool state) {
        if (state) {

        } else {

        }
    }

    public void OnPeerLeft (bool state) {
        // Logs a warning every time the event fires, whatever the value of state.
        Debug.LogWarning("PRZECIWNIK WYSZEDL Z GRY");
    }

    public void DataSent(bool state) {
        if (state) {

        } else {

        }
    }
    public void DataReceived(string data) {
        // A null payload is logged instead of shown. Any other string, including an empty one,
        // replaces the Message text.
        if(data == null) {
            Debug.LogWarning("No data received");
        } else {
            GameObject.Find("Message").GetComponent<Text>().text = data;
        }
    }
}
