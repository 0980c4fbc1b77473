/*
 * Guest side of a two-player lobby panel. The Ready and Unready buttons switch the guest's light
 * and send a matching "ready" message to the host. Incoming "play", "song" and "leave" messages
 * start the game, pick the song by name, or pass a departure on to LobbyController. Button
 * handlers are attached in OnEnable and detached in OnDisable, so they react only while the object
 * is enabled.
 */
using System.Collections.Generic;
using Torvotor.GUI;
using Torvotor.Midi;
using Torvotor.Games;
using System;
using UnityEngine;

public class GuestControlle : UserController
{
	private const string DEFAULT_SONG_GUEST = "The song isn’t chosen";

	/// <summary>
	/// The child is searched for by path on every access, not cached.
	/// </summary>
	private GUIButton readyButton {
		get { return transform.FindChild("Buttons/ReadyButton").GetComponent<GUIButton>(); }
	}

	private GUIButton unreadyButton {
		get { return transform.FindChild("Buttons/UnreadyButton").GetComponent<GUIButton>(); }
	}

	#region MonoBeh
	void OnEnable()
	{
		readyButton.RealaseEvent += readyButton_RealaseEvent;
		unreadyButton.RealaseEvent += unreadyButton_RealaseEvent;
	}

	void OnDisable()
	{
		readyButton.RealaseEvent -= readyButton_RealaseEvent;
		unreadyButton.RealaseEvent -= unreadyButton_RealaseEvent;
	}
	#endregion

	#region Show/Hide Panel
	protected override void showPanel()
	{
		base.showPanel();

		Guest = GamePlatform.Instance.Player;
		// The field is set directly, so no light or popup logic runs here.
		isOpponentReady = true;
	}

	protected override void hidePanel()
	{
	}
	#endregion

	protected override void resetSongTitle()
	{
		songName = DEFAULT_SONG_GUEST;
	}

	#region GUI events
	private void unreadyButton_RealaseEvent(object sender, EventArgs e)
	{
		// Checking the light first means repeated presses send one message per state change, e.g.
		// two Unready clicks after Ready send only one "unready".
		if (GuestLights.Ready) {
			SimpleMessage.sendMessage(new SimpleMessage("ready",
				"unready"));
			GuestLights.Ready = false;
		}
	}

	private void readyButton_RealaseEvent(object sender, EventArgs e)
	{
		if (!GuestLights.Ready) {
			SimpleMessage.sendMessage(new SimpleMessage("ready",
				"ready"));
			GuestLights.Ready = true;
		}
	}
	#endregion

	#region Torvotor events
	protected override void onReceivedMessage(string message)
	{
		Debug.Log(message);
		SimpleMessage mes = new SimpleMessage(message);
		// Any other signal type is logged and ignored.
		switch (mes.SignalType) {
			case "play":
				_playAction(mes.Action);
				break;
			case "song":
				findAndSetSong(mes.Action);
				break;
			case "leave":
				_leaveAction(mes.Action);
				break;
		}
	}

	protected override void onGotParticipants(List<GPUser> participants)
	{
		// Host is set only from a one-entry list; a longer list is logged and leaves Host as it
		// was.
		if (participants.Count > 1) {
			Debug.LogWarning("Too many players...");
			return;
		} else {
			Host = participants[0];
		}
	}

	private void _leaveAction(string action) {
		switch (action) {
			case "host_left":
				LobbyController.OnHostLeft();
				break;
			case "guest_left":
				LobbyController.OnGuestLeft();
				break;
			default:
				Debug.LogWarning("Incorrect action: " + action);
				break;
		}
	}

	private void _playAction(string action)
	{
		switch (action) {
			case "start":
				playGame();
				break;
			default:
				Debug.LogWarning("Incorrect action: " + action);
				break;
		}
	}

	private void findAndSetSong(string songName) {
		this.songName = songName;
		// If no name matches, choosenSong keeps its previous value while the title still shows the
		// new name; with duplicate names the last match wins, since the loop never breaks.
		foreach (SongHelper_v2 s in GameManager.Instance.SongsManager.Songs) {
			if (s.SongName.Equals(songName)) {
				choosenSong = new Song(s);
			}
		}
	}
	#endregion
}
