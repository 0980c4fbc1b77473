/*
 * Shows and hides a lobby room made of a header, a song list and one user panel. Which panel is
 * used depends on the LobbyController's PlayerStatus: GuestPanel for a guest and HostPanel for a
 * host. The header, lobby and list are looked up by child path or parent once and then cached. The
 * user panel is looked up again on every access, so it always follows the current status.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Torvotor.Games.GPMatch;
using Torvotor.Games;

public class RoomController : MonoBehaviour {

	private const string HOST_HEADER = "HOST";
	private const string GUEST_HEADER = "GUEST";

	private Text header;
	private LobbyController lobby;
	private MPSongListController list;

	/// <summary>
	/// Goes to the panel for the current status, whose setter passes the list on to that panel's
	/// onGotParticipants.
	/// </summary>
	public List<GPUser> Participants
	{
		set
		{
			userPanel.participants = value;
		}
	}

	private string Header
	{
		set
		{
			if(ReferenceEquals(header, null))
			{
				header = transform.FindChild("Header/Text").GetComponent<Text> ();
			}
			header.text = value;
		}
	}

	private LobbyController Lobby
	{
		get
		{
			if (ReferenceEquals (lobby, null))
			{
				lobby = transform.parent.GetComponent<LobbyController>();
			}
			return lobby;
		}
	}

	/// <summary>
	/// Any status other than GUEST or HOST throws, so every caller of this property needs a guest
	/// or host status first.
	/// </summary>
	private UserController userPanel
	{
		get
		{
			switch(Lobby.PlayerStatus)
			{
			case PlayerStatus.GUEST:
				return transform.FindChild("GuestPanel").GetComponent<GuestControlle>();
			case PlayerStatus.HOST:
				return transform.FindChild("HostPanel").GetComponent<HostController>();
			default:
				throw new Exception("ERROR");
			}
		}
	}

	private MPSongListController List
	{
		get
		{
			if(ReferenceEquals(list, null))
			{
				list = transform.FindChild("ListObject").GetComponent<MPSongListController>();
			}
			return list;
		}
	}

	private void Start () 
	{
	}

	private void Update () 
	{
	}

	/// <summary>
	/// The panel and list are turned off before this GameObject, the reverse of showRoom.
	/// </summary>
	public void hideRoom()
	{
		userPanel.IsActive = false;
		List.Active = false;
		gameObject.SetActive (false);
	}

	/// <summary>
	/// The GameObject is activated first, then the list, then the panel, whose showPanel registers
	/// the message handler; the header is set last.
	/// </summary>
	public void showRoom()
	{
		gameObject.SetActive (true);
		List.Active = true;
		userPanel.IsActive = true;
		setHeader ();
	}

	/// <summary>
	/// Any other status leaves the header text as it was.
	/// </summary>
	private void setHeader()
	{
		if (Lobby.PlayerStatus == PlayerStatus.GUEST) 
		{
			Header = GUEST_HEADER;
		}
		else if(Lobby.PlayerStatus == PlayerStatus.HOST)
		{
			Header = HOST_HEADER;
		}
	}
}
