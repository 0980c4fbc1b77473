/*
 * Host side of a two-player lobby panel. setSong broadcasts the chosen song's name and sets
 * isSongChoosed, which hidePanel clears. Incoming "ready" messages update IsOpponentReady, which
 * drives the guest light. The Play button starts the game only when a song is chosen and the guest
 * is ready; otherwise it shows a popup. Cancel announces "host_left" and closes the panel.
 */
using System.Collections.Generic;
using Torvotor.GUI;
using Torvotor.Midi;
using Torvotor.Games;
using System;
using UnityEngine;

public class HostController : UserController
{
	#region Constants
	private const string DEFAULT_SONG_HOST = "Choose the song";
	private const string WAIT_FOR_PLAYERS = "Wait for a player";
	private const string NO_SONG = "You have to choose the song";
	#endregion

	#region Fields&Properties
	private bool isSongChoosed = false;

	/// <summary>
	/// Hides the base property. Its setter also mirrors the value to the guest light and closes the
	/// info popup once the guest is ready, for example the WAIT_FOR_PLAYERS popup.
	/// </summary>
	private new bool IsOpponentReady {
		get { return isOpponentReady; }
		set {
			isOpponentReady = value;
			GuestLights.Ready = isOpponentReady;
			if (isOpponentReady)
				LobbyController.closeInfoPopup();
		}
	}

	private GUIButton playButton {
		get { return transform.FindChild("Buttons/PlayButton").GetComponent<GUIButton>(); }
	}

	private GUIButton cancelButton {
		get { return transform.FindChild("Buttons/CancelButton").GetComponent<GUIButton>(); }
	}
	#endregion

	#region Public methods
	/// <summary>
	/// Declared new, not override, so a call made through a UserController reference runs only
	/// base.setSong: nothing is sent and isSongChoosed stays false.
	/// </summary>
	public new void setSong(Song song)
	{
		base.setSong(song);
		SimpleMessage.sendMessage(new SimpleMessage("song", song.Helper.SongName));
		isSongChoosed = true;
	}
	#endregion

	#region MonoBeh
	void OnEnable()
	{
		playButton.RealaseEvent += playButton_RealaseEvent;
		cancelButton.RealaseEvent += cancelButton_RealaseEvent;
	}

	void OnDisable()
	{
		playButton.RealaseEvent -= playButton_RealaseEvent;
		cancelButton.RealaseEvent -= cancelButton_RealaseEvent;
	}
	#endregion

	#region Show/Hide Panel
	protected override void showPanel()
	{
		base.showPanel();

		Host = GamePlatform.Instance.Player;
		// Writing the field, not IsOpponentReady, skips the light update and the popup close.
		isOpponentReady = false;
	}

	protected override void hidePanel()
	{
		isSongChoosed = false;
	}
	#endregion

	#region Private methods
	protected override void resetSongTitle()
	{
		songName = DEFAULT_SONG_HOST;
	}
	#endregion

	#region GUI events
	private void cancelButton_RealaseEvent(object sender, EventArgs e)
	{
		SimpleMessage.sendMessage(new SimpleMessage("leave", "host_left"));
		LobbyController.closePanel();
	}

	private void playButton_RealaseEvent(object sender, EventArgs e)
	{
		// The song is checked first, so if both conditions fail the NO_SONG popup is shown.
		if (!isSongChoosed) {
			LobbyController.showInfoPopup(NO_SONG, null);
		} else if (!IsOpponentReady) {
			LobbyController.showInfoPopup(WAIT_FOR_PLAYERS, null);
		} else {
			// The start message is sent before the local playGame, so the guest is told to start
			// as well.
			SimpleMessage.sendMessage(new SimpleMessage("play", "start"));
			playGame();
		}
	}
	#endregion

	#region Torvotor events
	protected override void onReceivedMessage(string message)
	{
		Debug.Log(message);
		SimpleMessage mes = new SimpleMessage(message);
		switch (mes.SignalType) {
			case "ready":
				_readyAction(mes.Action);
				break;
			case "leave":
				_leaveActions(mes.Action);
				break;
		}
	}

	protected override void onGotParticipants(List<GPUser> participants)
	{
		// Guest is set only from a one-entry list; a longer list is logged and leaves Guest
		// unchanged.
		if (participants.Count > 1) {
			Debug.LogWarning("Too many players...");
			return;
		} else {
			Guest = participants[0];
		}
	}

	private void _readyAction(string action)
	{
		switch (action) {
			case "ready":
				IsOpponentReady = true;
				break;
			case "unready":
				IsOpponentReady = false;
				break;
			default:
				Debug.LogWarning("Incorrect action: " + action);
				break;
		}
	}

	private void _leaveActions(string action)
	{
		switch (action) {
			case "host_left":
				LobbyController.OnHostLeft();
				break;
			case "guest_left":
				LobbyController.OnGuestLeft();
				break;
			// "player_left" falls through to default and is logged as incorrect, the same as
			// unknown actions.
			case "player_left":
			default:
				Debug.LogWarning("Incorrect action: " + action);
				break;
		}
	}
	#endregion
}
