/*
 * Runs the multiplayer lobby screen, switching between the main mode buttons and the room panel
 * and starting quick match, friend invite or split screen play. Button releases and the Escape key
 * lead into the private action methods. Start registers the callbacks on
 * GamePlatform.Instance.Match, so platform results arrive back here. While a match request is
 * pending, the IsWaiting setter shows the preloader and blocks the mode buttons. The callbacks
 * store gameType, playerStatus and isQuickGame, and their public getters let other lobby
 * components, such as the song list, read that state.
 */
using System;
using UnityEngine;
using Torvotor.GUI;
using UnityEngine.UI;
using Torvotor.Games;
using Torvotor.Games.GPMatch;

public class LobbyController : MonoBehaviour {

	private const string HOST_LEFT = "Host left the room";
	private const string GUEST_LEFT = "Guest left the room";
	private const string SING_IN_REQUIRED = "Sign in required";
	private const string SING_IN_CANCELED = "Sign in canceled";
	private const string NO_INTERNET = "Check internet connection and try again";

	public enum Panel { MAIN, ROOM}
	public enum ConnectType { QUICK_GAME, INVITEFRIEND, UNKNOWN}

	private ConnectType gameType = ConnectType.UNKNOWN;
	private PlayerStatus playerStatus = PlayerStatus.UNKNOWN;

	private bool isQuickGame = false;
	private bool isWaiting = false;
	private bool getParticipantsAgain = true;

	private Panel currentPanel;

	private LobbyButtonsController mainButtons;
	private RoomController room;
	private PreloaderController preloader;
	private InfoPopup infoPopup;

	/// <summary>
	/// Write-only switch for the pending-request state; the preloader is created on first use and
	/// the three mode buttons lose their colliders until the flag is cleared.
	/// </summary>
	private bool IsWaiting
	{
		set
		{
			Preloader.IsActive = value;
			isWaiting = value;
			if (isWaiting) {
				disableButtons();
			} else {
				enableButtons();
			}
		}
	}

	/// <summary>
	/// The button lookups search the hierarchy on every access, with no caching; OnEnable and
	/// OnDisable resolve the same child each time, so handlers detach correctly.
	/// </summary>
	private GUIButton backButton
	{ 
		get
		{
			return transform.FindChild("BackButton").GetComponent<GUIButton> ();
		}
	}

	private GUIButton quickGameButton
	{
		get
		{
			return transform.FindChild("Buttons/QuickGameButton").GetComponent<GUIButton> ();
		}
	}

	private GUIButton inviteFriendsButton
	{
		get
		{
			return transform.FindChild("Buttons/InviteFriendsButton").GetComponent<GUIButton> ();
		}
	}

	private GUIButton splitScreenButton
	{
		get
		{
			return transform.FindChild("Buttons/SplitScreenButton").GetComponent<GUIButton> ();
		}
	}

	private MPSongListController songList
	{
		get
		{
			return Room.transform.FindChild("ListObject").GetComponent<MPSongListController> ();
		}
	}

	/// <summary>
	/// Cached after the first lookup; ReferenceEquals tests only the C# reference and skips Unity's
	/// overloaded null check, so the first component found stays cached.
	/// </summary>
	private LobbyButtonsController MainButtons
	{
		get
		{
			if (ReferenceEquals(mainButtons, null))
			{
				mainButtons = transform.FindChild("Buttons").GetComponent<LobbyButtonsController>();
			}
			return mainButtons;
		}
	}
		
	private RoomController Room
	{
		get
		{
			if (ReferenceEquals(room, null))
			{
				room = transform.FindChild("Room").GetComponent<RoomController>();
			}
			return room;
		}
	}

	private PreloaderController Preloader
	{
		get
		{
			if (ReferenceEquals(preloader, null))
			{
				preloader = PreloaderController.createPreloader();
			}
			return preloader;
		}
	}

	private InfoPopup InfoPopup
	{
		get
		{
			if(ReferenceEquals(infoPopup, null))
			{
				infoPopup = FindObjectOfType<InfoPopup>();
			}
			return infoPopup;
		}
	}

	/// <summary>
	/// The song rows are built in Awake, before Start wires the platform, so they exist before any
	/// room callback can show the panel.
	/// </summary>
	private void Awake()
	{
		songList.generateList ();
	}

	private void Start () 
	{
		initGamePlatform ();
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps handlers from piling up when the
	/// object is disabled and enabled again.
	/// </summary>
	private void OnEnable()
	{
		backButton.RealaseEvent += backButton_RealaseEvent;
		quickGameButton.RealaseEvent += quickGameButton_RealaseEvent;
		inviteFriendsButton.RealaseEvent += inviteFriendsButton_RealaseEvent;
		splitScreenButton.RealaseEvent += splitScreenButton_RealaseEvent;
	}

	private void OnDisable()
	{
		backButton.RealaseEvent -= backButton_RealaseEvent;
		quickGameButton.RealaseEvent -= quickGameButton_RealaseEvent;
		inviteFriendsButton.RealaseEvent -= inviteFriendsButton_RealaseEvent;
		splitScreenButton.RealaseEvent -= splitScreenButton_RealaseEvent;
	}

	/// <summary>
	/// Unity maps the Android back key to Escape, so hardware back and the on-screen back button
	/// share backAction.
	/// </summary>
	private void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			backAction();
		}
	}

	/// <summary>
	/// The optional action is handed to the popup; OnHostLeft and OnGuestLeft pass closePanel so
	/// the room closes from the popup.
	/// </summary>
	public void showInfoPopup(string info, Action action = null)
	{
		InfoPopup.Setup (info, action);
		InfoPopup.Show ();
	}

	public void closeInfoPopup()
	{
		InfoPopup.Hide ();
	}

	/// <summary>
	/// Does nothing unless the room is showing, so a repeated call or a call from the main panel
	/// makes no change.
	/// </summary>
	public void closePanel()
	{
		if (currentPanel == Panel.ROOM) {
			Room.hideRoom ();
			MainButtons.IsActive = true;
			currentPanel = Panel.MAIN;
		}
	}

	public void OnHostLeft()
	{
		showInfoPopup (HOST_LEFT, closePanel);
	}

	public void OnGuestLeft()
	{
		showInfoPopup (GUEST_LEFT, closePanel);
	}

	private void backAction()
	{
		switch(currentPanel)
		{
		case Panel.MAIN:
			// Returning to a loading or game scene would re-enter a match flow, so those cases
			// jump to MainMenuScene instead of going back.
			if(LoadingSceneController.LastScene.Equals("LoadingScene") || LoadingSceneController.LastScene.Equals("GameScene"))
			{
				LoadingSceneController.LoadScene("MainMenuScene");
			}
			else
			{
				LoadingSceneController.BackToPreviousScene ();
			}
			break;
		case Panel.ROOM:
			// Tells the peer that this player left before the room closes locally, because after
			// closePanel the lobby no longer tracks the room.
			SimpleMessage.sendMessage(new SimpleMessage (MPSignals.SignalTypes.LEAVE, MPSignals.ActionType.Leave.PLAYER_LEFT));
			closePanel ();
			break;
		}
	}

	private void showPanel()
	{
		MainButtons.IsActive = false;
		Room.showRoom ();
		currentPanel = Panel.ROOM;
	}

	/// <summary>
	/// Without a signed-in player a popup offers GamePlatform.Instance.Connect instead; gameType
	/// and isQuickGame are set in both branches.
	/// </summary>
	private void startQuickGame()
	{
		if (GamePlatform.Instance.IsPlayerConnected)
		{
			GamePlatform.Instance.Match.FindMatch ();
			IsWaiting = true;
		}
		else
		{
			showInfoPopup (SING_IN_REQUIRED, GamePlatform.Instance.Connect);
		}
		gameType = ConnectType.QUICK_GAME;
		isQuickGame = true;
	}

	/// <summary>
	/// isQuickGame is left unchanged here, so it stays true after an earlier quick game attempt
	/// unless onMPError resets it.
	/// </summary>
	private void inviteFriends()
	{
		if (GamePlatform.Instance.IsPlayerConnected)
		{
			GamePlatform.Instance.InvitePlayers ();
			IsWaiting = true;
		}
		else
		{
			showInfoPopup (SING_IN_REQUIRED, GamePlatform.Instance.Connect);
		}
		gameType = ConnectType.INVITEFRIEND;
	}

	private void splitScreen()
	{
		GameManager.Instance.Game = GameManager.TypeOfGame.SPLIT_SCREEN;
		LoadingSceneController.LoadScene ("GameScene");
	}

	/// <summary>
	/// Disabling the BoxCollider2D stops each button from receiving touches; the back button is not
	/// touched, so the player can still leave while waiting.
	/// </summary>
	private void disableButtons()
	{
		quickGameButton.GetComponent<BoxCollider2D>().enabled = false;
		inviteFriendsButton.GetComponent<BoxCollider2D>().enabled = false;
		splitScreenButton.GetComponent<BoxCollider2D>().enabled = false;
	}

	private void enableButtons()
	{
		quickGameButton.GetComponent<BoxCollider2D>().enabled = true;
		inviteFriendsButton.GetComponent<BoxCollider2D>().enabled = true;
		splitScreenButton.GetComponent<BoxCollider2D>().enabled = true;
	}

	private void testAsHost()
	{
		onRoomConnected (PlayerStatus.HOST);
	}

	private void testAsGuest()
	{
		onRoomConnected (PlayerStatus.GUEST);
	}

	private void backButton_RealaseEvent (object sender, EventArgs e)
	{
		backAction();	
	}

	private void inviteFriendsButton_RealaseEvent (object sender, EventArgs e)
	{
		inviteFriends ();
	}

	private void splitScreenButton_RealaseEvent (object sender, EventArgs e)
	{
		splitScreen ();
	}

	private void quickGameButton_RealaseEvent (object sender, EventArgs e)
	{
		startQuickGame ();	
	}

	/// <summary>
	/// Callbacks are assigned with '=', replacing any handler another scene left on the shared
	/// platform instance.
	/// </summary>
	private void initGamePlatform ()
	{
		GamePlatform.Instance.Match.OnPeerLeft = onPeerLeft;
		GamePlatform.Instance.Match.OnGotParticipants = onGotParticipants;
		GamePlatform.Instance.Match.OnCanceledInvitation = onCanceledInivtationRoom;
		GamePlatform.Instance.Match.OnCanceledWaitingRoom = onCanceledWaitingRoom;
		GamePlatform.Instance.OnGotResultError = ResultsCode;
		GamePlatform.Instance.Match.OnError = onMPError;

		// When the scene opens from an accepted invitation, the room is shown at once as guest,
		// without waiting for a connect callback.
		if (GameManager.Instance.FromInvitation) 
		{
			onRoomConnected (PlayerStatus.GUEST);
			gameType = ConnectType.INVITEFRIEND;
			GamePlatform.Instance.Match.OnRoomConnected = onRoomConnected;
		}
		else
		{
			GamePlatform.Instance.Match.OnRoomConnected = onRoomConnected;
		}
	}

	/// <summary>
	/// Clears the waiting state and stores the status both here and in GameManager, then shows the
	/// room, where MPSongListController reads PlayerStatus.
	/// </summary>
	private void onRoomConnected (PlayerStatus playerStatus)
	{
		IsWaiting = false;
		this.playerStatus = playerStatus;
		GameManager.Instance.PlayerStatus = playerStatus;
		showPanel ();
	}

	/// <summary>
	/// The state argument is ignored; any peer departure closes the room and resets the status.
	/// </summary>
	private void onPeerLeft (bool state)
	{
		closePanel ();
		playerStatus = PlayerStatus.UNKNOWN;
	}

	private void onGotParticipants (System.Collections.Generic.List<GPUser> participants)
	{
		// An empty first reply triggers exactly one more request; getParticipantsAgain is never
		// set back to true in this class, so a second empty list goes to Room as is.
		if (participants.Count == 0 && getParticipantsAgain) {
			GamePlatform.Instance.Match.getParticipants ();
			getParticipantsAgain = false;
		} else {
			try {
				Room.Participants = participants;
			} catch (ArgumentOutOfRangeException e) {
				// Errors from the Room.Participants setter are only logged, so the room keeps
				// whatever it showed before.
				Debug.LogError (e.StackTrace);
			}
		}
	}

	private void onCanceledWaitingRoom ()
	{
		IsWaiting = false;
	}

	private void onCanceledInivtationRoom ()
	{
		IsWaiting = false;
	}

	/// <summary>
	/// Acts only when the error text parses as an integer: "7" clears waiting, shows the connection
	/// popup and resets the match state, while a text such as "timeout" is ignored.
	/// </summary>
	private void onMPError(string error)
	{
		int errorCode;
		if (int.TryParse (error, out errorCode)) {
			IsWaiting = false;
			showInfoPopup (NO_INTERNET);
			gameType = ConnectType.UNKNOWN;
			isQuickGame = false;
		}
	}

	/// <summary>
	/// Result code 0 shows the sign-in canceled message; every other code shows the connection
	/// message.
	/// </summary>
	private void ResultsCode(int obj)
	{
		Debug.Log ("Code: " + obj);
		switch (obj)
		{
		case 0:
			showInfoPopup (SING_IN_CANCELED);
			break;
		default:
			showInfoPopup (NO_INTERNET);
			break;
		}

	}

	public ConnectType GameType
	{
		get
		{
			return gameType;
		}
	}

	public bool IsQuickGame
	{
		get
		{
			return isQuickGame;
		}
	}

	public PlayerStatus PlayerStatus
	{
		get
		{
			return playerStatus;
		}
	}
}
