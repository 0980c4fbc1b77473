/*
 * Fills the lobby's scrollable song list with free songs and sets how far it can be used from the
 * lobby's player status. The host gets a white, touchable list, and a released row sends its song
 * to the HostController. A guest gets a gray list with its collider and rows disabled. Lookups
 * rely on the hierarchy: HostPanel is a sibling and the LobbyController sits two parents up.
 */
using System;
using UnityEngine;
using Torvotor.GUI;
using Torvotor.Midi;
using TouchScript.Gestures;
using UnityEngine.UI;
using Torvotor.Games.GPMatch;

public class MPSongListController : MonoBehaviour {

	private const string PATH = "Prefabs/MultiplayerScene/LobbySongRow";
	private const float JUMP_VALUE = -120;

	private HostController host;
	private LobbyController lobby;
	private VerticalSliderList list;
	private Image background;

	private SongsManager songManager
	{
		get
		{
			return GameManager.Instance.SongsManager;
		}
	}

	private HostController Host
	{
		get
		{
			if (ReferenceEquals(host, null))
			{
				host = transform.parent.FindChild ("HostPanel").GetComponent<HostController>();
			}
			return host;
		}
	}

	private LobbyController Lobby
	{
		get
		{
			if (ReferenceEquals(lobby, null))
			{
				lobby = transform.parent.parent.GetComponent<LobbyController>();
			}
			return lobby;
		}
	}

	private VerticalSliderList List
	{
		get
		{
			if (ReferenceEquals(list, null))
			{
				list = transform.FindChild ("Background/List").GetComponent<VerticalSliderList>();
			}
			return list;
		}
	}

	private Image Background
	{
		get
		{
			if (ReferenceEquals(background, null))
			{
				background = transform.FindChild ("Background").GetComponent<Image>();
			}
			return background;
		}
	}

	/// <summary>
	/// True activates the object and prepares the rows for HOST or GUEST, and any other status
	/// leaves the rows as they were. False only resets the scroll position and keeps the object
	/// active.
	/// </summary>
	public bool Active
	{
		set
		{
			if(value)
			{
				gameObject.SetActive(true);
				switch(Lobby.PlayerStatus)
				{
				case PlayerStatus.GUEST:
					prepareListForGuest();
					break;
				case PlayerStatus.HOST:
					prepareListForHost();
					break;
				}
			}
			else
			{
				disableList();
			}
		}
	}

	private void Start () 
	{
	}

	private void Update () 
	{
	}

	/// <summary>
	/// Only songs with Price 0 get a row. i counts only the added rows, so shading alternates among
	/// visible rows: the first (i=0) keeps its color and the second (i=1) becomes translucent
	/// white. A second call would add duplicate rows.
	/// </summary>
	public void generateList()
	{
		List.JumpValue = JUMP_VALUE;
		int i = 0;
		foreach (SongHelper_v2 song in songManager.Songs)
		{
			if(song.Price == 0)
			{
				SongRowController row = Instantiate (Resources.Load<SongRowController>(PATH));
				List.AddElementToList (row.transform);
				row.Song = new Song (song);
				row.transform.localScale = new Vector3 (1f, 1f, 1f);
				if(i % 2 != 0)
				{
					row.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.25f);
				}
				row.button.IsScalable = false;
				row.button.RealaseEvent += button_RealaseEvent;
				i++;
			}
		}
	}

	/// <summary>
	/// The sender is the row's ReleaseGesture; releases from a guest are ignored even if a row
	/// still receives them.
	/// </summary>
	private void button_RealaseEvent (object sender, EventArgs e)
	{
		if (Lobby.PlayerStatus == PlayerStatus.HOST) 
		{
			Host.setSong ((sender as ReleaseGesture).GetComponent<SongRowController> ().Song);
		}
	}

	/// <summary>
	/// Enabling the collider and every child of Rows restores touch and scrolling, which
	/// prepareListForGuest turns off.
	/// </summary>
	private void prepareListForHost ()
	{
		List.GetComponent<BoxCollider2D> ().enabled = true;
		Background.color = Color.white;
		foreach (Transform t in List.transform.FindChild ("Rows")) 
		{
			t.GetComponent<SongRowController>().Enable = true;
		}
	}

	private void prepareListForGuest()
	{
		List.GetComponent<BoxCollider2D> ().enabled = false;
		Background.color = Color.gray;
		foreach (Transform t in List.transform.FindChild ("Rows")) 
		{
			t.GetComponent<SongRowController>().Enable = false;
		}
	}

	private void disableList ()
	{
		List.ResetListPosition ();
	}
}
