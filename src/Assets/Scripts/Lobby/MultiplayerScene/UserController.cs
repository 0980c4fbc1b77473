/*
 * Base class for the host and guest lobby panels; RoomController uses one of them by this type.
 * Child UI parts are found by fixed paths under this transform and then cached; the
 * LobbyController is searched in the whole scene. Showing the panel registers the subclass's
 * onReceivedMessage as the match's data callback, and hiding clears it, so messages only reach a
 * shown panel. Subclasses pick the song and watch the opponent through choosenSong and
 * isOpponentReady, then call playGame. playGame clears all match callbacks, marks the game as
 * multiplayer and loads GameScene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Torvotor.Midi;
using Torvotor.Games;
using Torvotor.Games.GPMatch;
using System.Collections.Generic;

public abstract class UserController : MonoBehaviour {

	private Text songText;

	private LightsController hostLights;
	private LightsController guestLights;

	private UserPanelController hostPanel;
	private UserPanelController guestPanel;

	private LobbyController lobbyController;

	protected Song choosenSong;
	protected bool isOpponentReady = false;

	/// <summary>
	/// Only ArgumentOutOfRangeException from the subclass handler is caught and logged with its
	/// stack trace; any other exception reaches the caller.
	/// </summary>
	public List<GPUser> participants
	{
		set
		{
			try{
				onGotParticipants(value);
			} catch (ArgumentOutOfRangeException e) {
				Debug.LogError (e.StackTrace);
			}
		}
	}
	
	/// <summary>
	/// The GameObject's active state changes before showPanel or hidePanel runs.
	/// </summary>
	public bool IsActive
	{
		set
		{
		    gameObject.SetActive(value);
			if(value)
			{
				showPanel ();
			}
			else
			{
				hidePanel ();
			}
		}
	}

	/// <summary>
	/// Getter and setter share one lazy lookup of the title Text; a missing child path throws on
	/// first use.
	/// </summary>
	protected string songName
	{
		get
		{
			if(ReferenceEquals(songText, null))
			{
				songText = transform.FindChild("SongTitle/Canvas/Text").GetComponent<Text>();
			}
			return songText.text;
		}
		set
		{
			if(ReferenceEquals(songText, null))
			{
				songText = transform.FindChild("SongTitle/Canvas/Text").GetComponent<Text>();
			}
			songText.text = value;
		}
	}

	protected LightsController HostLights
	{
		get
		{
			if (ReferenceEquals(hostLights, null))
			{
				hostLights = transform.FindChild("UserPanel/Host/Lights").GetComponent<LightsController>();
			}
			return hostLights;
		}
	}

	protected LightsController GuestLights
	{
		get
		{
			if (ReferenceEquals(guestLights, null))
			{
				guestLights = transform.FindChild("UserPanel/Guest/Lights").GetComponent<LightsController>();
			}
			return guestLights;
		}
	}

	protected UserPanelController HostPanel
	{
		get
		{
			if(ReferenceEquals(hostPanel, null))
			{
				hostPanel = transform.FindChild("UserPanel/Host").GetComponent<UserPanelController>();
			}
			return hostPanel;
		}
	}

	protected UserPanelController GuestPanel
	{
		get
		{
			if(ReferenceEquals(guestPanel, null))
			{
				guestPanel = transform.FindChild("UserPanel/Guest").GetComponent<UserPanelController>();
			}
			return guestPanel;
		}
	}

	/// <summary>
	/// Unlike the other lookups, this searches the whole scene and not the children of this
	/// transform.
	/// </summary>
	protected LobbyController LobbyController
	{
		get
		{
			if (ReferenceEquals(lobbyController, null))
			{
				lobbyController = FindObjectOfType<LobbyController>();
			}
			return lobbyController;
		}
	}

	/// <summary>
	/// Setting this assigns the user to the host panel, which loads its avatar and name at once.
	/// </summary>
	protected GPUser Host
	{
		get
		{
			return HostPanel.User;
		}
		set
		{
			HostPanel.User = value;
		}
	}

	protected GPUser Guest
	{
		get
		{
			return GuestPanel.User;
		}
		set
		{
			GuestPanel.User = value;
		}
	}

	protected virtual void hidePanel()
	{
		GamePlatform.Instance.Match.OnDataReceived = null;
	}

	/// <summary>
	/// The title is reset first; then the host light shows ready and the guest light not ready,
	/// before messages start to arrive.
	/// </summary>
	protected virtual void showPanel()
	{
		resetSongTitle ();
		HostLights.Ready = true;
		GuestLights.Ready = false;
		GamePlatform.Instance.Match.OnDataReceived = onReceivedMessage;
	}

	/// <summary>
	/// A null song throws when reading Helper, after choosenSong is already set.
	/// </summary>
	protected virtual void setSong(Song song)
	{
		choosenSong = song;
		songName = choosenSong.Helper.SongName;
	}

	protected abstract void resetSongTitle();

	/// <summary>
	/// With no chosen song, GameManager keeps the song it already had.
	/// </summary>
	protected void playGame()
	{
		if(!ReferenceEquals(choosenSong, null))
		{
			GameManager.Instance.ChoosenSong = choosenSong;
		}
		// Every lobby callback is cleared before the scene loads, so none of this panel's handlers
		// run after it has gone.
		GamePlatform.Instance.Match.OnPeerLeft = null;
		GamePlatform.Instance.Match.OnGotParticipants = null;
		GamePlatform.Instance.Match.OnCanceledInvitation = null;
		GamePlatform.Instance.Match.OnCanceledWaitingRoom = null;
		GamePlatform.Instance.Match.OnDataReceived = null;
		GamePlatform.Instance.OnGotResultError = null;
		GamePlatform.Instance.Match.OnError = null;
		GameManager.Instance.IsMultiplayer = true;
		GameManager.Instance.Game = GameManager.TypeOfGame.MULTIPLAYER;
		LoadingSceneController.LoadScene ("GameScene");
	}

	protected abstract void onGotParticipants(List<GPUser> participants);

	protected abstract void onReceivedMessage(string message);
}
