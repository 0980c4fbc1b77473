/*
 * Runs the multiplayer start handshake and routes messages from the opponent. When the object
 * becomes visible in a multiplayer game, it loads the chosen song in Career mode. sendReady then
 * marks this side ready, replays queued messages and announces readiness. Meanwhile checkReady
 * waits each frame until both sides are ready and starts the countdown. Messages that arrive
 * before sendReady runs are queued. Score messages update the opponent's score, and a peer leaving
 * stops the song and shows a popup leading back to MultiplayerScene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Torvotor.Midi;
using UnityEngine;

public partial class MPGameController : MonoBehaviour {
	private bool canReceiveMessage = false;
	private bool imReady = false;
	private bool opponentReady = false;

	private Queue<SimpleMessage> messages = new Queue<SimpleMessage>();

	SongsManager songManager {
		get {
			return GameManager.Instance.SongsManager;
		}
	}

	Song song;
	ModeChoosePopup modechoosePopup {
		get {
			return FindObjectOfType<ModeChoosePopup>();
		}
	}

	MidiPlayer player;

	MidiPlayer Player {
		get {
			if (ReferenceEquals(player, null)) {
				player = FindObjectOfType<MidiPlayer>();
			}
			return player;
		}
	}

	CountDownController countDownController;

	CountDownController countDown {
		get {
			if (ReferenceEquals(countDownController, null)) {
				countDownController = FindObjectOfType<CountDownController>();
			}
			return countDownController;
		}
	}

	ScoresController scoresController;

	ScoresController ScoresController {
		get {
			if (ReferenceEquals(scoresController, null)) {
				scoresController = FindObjectOfType<ScoresController>();
			}
			return scoresController;
		}
	}

	InfoPopup infoPopup {
		get {
			return FindObjectOfType<InfoPopup>();
		}
	}

	EndSongPopup endSongPopup {
		get {
			return FindObjectOfType<EndSongPopup>();
		}
	}

	void Start() {
		// Assignment replaces any callbacks the match already had.
		Torvotor.Games.GamePlatform.Instance.Match.OnDataReceived = this.OnDataReceived;
		Torvotor.Games.GamePlatform.Instance.Match.OnPeerLeft = this.OnPlayerLeft;
		modechoosePopup.Hide();
	}

	void OnBecameVisible() {
		if (GameManager.Instance.Game == GameManager.TypeOfGame.MULTIPLAYER) {
			this.StartCoroutine(sendReady());
			this.StartCoroutine(checkReady());
			initMultiplayer();
		}
	}

	void Update() {
	}

	void initMultiplayer() {
		countDown.Init();
		switch (GameManager.Instance.Game) {
		case GameManager.TypeOfGame.MULTIPLAYER:
			initMultiplayerMode();
			break;
		case GameManager.TypeOfGame.SPLIT_SCREEN:
			initSplitScreenMode();
			break;
		}
	}

	void initMultiplayerMode() {
		GameController.GMode = GameController.GameMode.Career;
		FindObjectOfType<MidiPlayer>().LoadSong(GameManager.Instance.ChoosenSong);
	}

	void OnPlayerLeft(bool obj) {
		FindObjectOfType<GameController>().StopSong();
		countDown.CheckAndHide();
		infoPopup.Setup("Opponent left", BackAction);
		infoPopup.Show();
	}

	void BackAction() {
		LoadingSceneController.LoadScene("MultiplayerScene");
	}

	void OnDataReceived(string obj) {
		SimpleMessage message = new SimpleMessage(obj);

		// Until this side is ready, messages wait in the queue; sendReady replays them.
		if (!canReceiveMessage){
			messages.Enqueue(message);
			return;
		}
		switch (message.SignalType) {
		case "score":
			onUpdateScore(message.Action);
			break;
		case "play":
			onPlay(message.Action);
			break;
		case "ready":
			onReady(message.Action);
			break;
		}
	}

	void onSongReceived(string obj) {
		if (GameManager.Instance.PlayerStatus == Torvotor.Games.GPMatch.PlayerStatus.GUEST) {
			Debug.Log(obj.Length);
		}
	}

	void onUpdateScore(string obj) {
        int score;
        if (int.TryParse(obj, out score)) {
            this.ScoresController.OpponentScore = score;
        }
	}

	void onReady(string obj) {
		switch (obj) {
		case "readyToPlay":
			// A readyToPlay is answered once. The reply tells a peer that announced first that
			// this side is ready, and opponentReady stops further replies, so each side sends at
			// most two.
			if (!opponentReady && imReady) {
				SimpleMessage.sendMessage(new SimpleMessage("ready", "readyToPlay"));
				opponentReady = true;
				Debug.Log("Odbieram gotowosc");
			}
			break;
		default:
			Debug.LogWarning("Incorrect action :" + obj);
			break;
		}
	}

	private void receiveMessages() {
		try {
	// Replays through OnDataReceived, which now dispatches because canReceiveMessage is true;
	// foreach over a Queue throws InvalidOperationException if the queue changes meanwhile, and
	// that exception is swallowed.
	foreach(SimpleMessage message in  messages) {
				OnDataReceived(message.ToString());
			}
		} catch (InvalidOperationException) {
			
		}
	}

	private void StartGame() {
		countDown.StartCountDown();
	}

	private IEnumerator sendReady() {
		// Waits one frame end before marking this side ready.
		yield return new WaitForEndOfFrame();
		canReceiveMessage = true;
		imReady = true;
		Debug.Log("Wysyłam gotowosc");
		receiveMessages();
		if (!opponentReady) {
			SimpleMessage.sendMessage(new SimpleMessage("ready", "readyToPlay"));
		}
	}

	private IEnumerator checkReady() {
		// Polls once per frame; StartGame runs once both flags are set.
		while (!opponentReady || !imReady) {
			yield return new WaitForEndOfFrame();
		}
		Debug.Log("Ready, ready");
		StartGame();
	}
}
