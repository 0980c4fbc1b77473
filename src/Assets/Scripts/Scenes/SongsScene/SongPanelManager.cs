/*
 * Song-picker panel. It fills a VerticalSliderList with one row per song from SongsManager.
 * Tapping a row highlights it and closes the panel, and LoadSong later hands that row's song to
 * the scene's MidiPlayer. Rows for unpurchased songs are disabled. Handlers attached in Awake and
 * generateSongList are removed when LoadingSceneController raises its close-scene event.
 */
using Torvotor.GUI;
using Torvotor.Midi;
using System.Collections.Generic;
using GameScene.Camera;
using TouchScript.Gestures;
using UnityEngine;

public class SongPanelManager : MonoBehaviour {
	
	const string PREFAB_PATH = "Prefabs/MultiplayerScene/LobbySongRow";
	
	const float JUMP_VALUE = -100f;


	public Vector3 PanelSize {
		get {
			return transform.FindChild ("Background").GetComponent<SpriteRenderer>().bounds.size;
		}
	}

	
	GUIButton _closeButton;
	
	GUIButton closeButton {
		get {
			if (_closeButton == null) {
				_closeButton = transform.FindChild ("CloseButton").GetComponent<GUIButton>();
			}
			return _closeButton;
		}
	}
	
	SongsManager songManager {
		get {
			return GameManager.Instance.SongsManager;
		}
	}

	VerticalSliderList list;
	
	/// <summary>
	/// JumpValue is applied once, when the list is first fetched.
	/// </summary>
	VerticalSliderList List {
		get {
			if (ReferenceEquals(list, null)) {
				list = transform.FindChild( "List").GetComponent<VerticalSliderList>();
				list.JumpValue = JUMP_VALUE;
			}
			return list;
		}
	}

	ChoosenSong choosenSong;
	
	List<GUIButton> buttons; 
	
	MidiPlayer midiPlayer {
		get {
			return FindObjectOfType<MidiPlayer>();
		}
	}
	
	void Awake () {
		LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
		closeButton.RealaseEvent += closeButton_RealaseEvent;
	}

	void LoadingSceneController_OnCloseSceneEvent ()
	{
		// buttons is filled in Start, so this loop relies on generateSongList having run.
		foreach (GUIButton button in buttons) {
			button.RealaseEvent -= RealaseEvent;
		}
		closeButton.RealaseEvent -= closeButton_RealaseEvent;
		LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
	}

	// Use this for initialization
	void Start () {			
		generateSongList ();
		choosenSong = new ChoosenSong ();
	}

	/// <summary>
	/// Loads only when a row is selected, then clears the selection, which restores that row's
	/// color; a NullReferenceException is logged instead of raised.
	/// </summary>
	public void LoadSong() {
		try {
			if (!ReferenceEquals (choosenSong, null) && !ReferenceEquals (choosenSong.getSong (), null)) {
				midiPlayer.LoadSong (choosenSong.getSong ());
				choosenSong.setSong (null);
			}
		} catch (System.NullReferenceException e) {
			Debug.LogError(e.StackTrace);
		}
	}
			
	void generateSongList ()
	{
		buttons = new List<GUIButton>();
		int i = 0;
		foreach (SongHelper_v2 helper in songManager.Songs) {
			//spawn 
			SongRowController row = Instantiate (Resources.Load<SongRowController> (PREFAB_PATH));

			//init
			row.Song = new Song(helper);
						
			//move to list
			List.AddElementToList(row.transform);
			
			//scale up
			row.transform.localScale = new Vector3(1,1,1);

			// Odd rows (1, 3, 5…) get a translucent tint, striping the list.
			if (i %2 != 0) {
				row.GetComponent<UnityEngine.UI.Image>().color = new Color(1,1,1,0.25f);
			}

			GUIButton button = row.GetComponent<GUIButton>();
			button.RealaseEvent += RealaseEvent;
			button.IsScalable = false;

			buttons.Add(button);

			if (!helper.Purchased) {
				row.Enable = false;
			}

			i++;

		}
	}

	private void closeButton_RealaseEvent (object sender, System.EventArgs e)
	{
		UnityEngine.Camera.main.GetComponent<CameraController> ().ToggleSongsList ();
		
	}
	
	/// <summary>
	/// The cast shows these events arrive with a ReleaseGesture as sender; the gesture's object is
	/// the row.
	/// </summary>
	private void RealaseEvent (object sender, System.EventArgs e)
	{
		ReleaseGesture rg = sender as ReleaseGesture;
		choosenSong.setSong (rg.gameObject);
		UnityEngine.Camera.main.GetComponent<CameraController> ().ToggleSongsList ();
	}

	/// <summary>
	/// Tracks one highlighted row: selecting another first restores the previous row's saved color,
	/// and null just clears the selection.
	/// </summary>
	private class ChoosenSong {
		Color defaultColor;
		GameObject songRow;
		Color choosenColor = new Color(0.80784315f, 0.5921569f, 0.09411765f, 0.7607843f);
		
		void setDefault() {
			songRow.transform.GetComponent<UnityEngine.UI.Image>().color = defaultColor;
			songRow = null;
		}
		
		public void setSong(GameObject song) {
			if (!ReferenceEquals (songRow, null)) {
				setDefault();
			}
			if (!ReferenceEquals(song, null)) {
				// The row's current color is saved before highlighting so setDefault can put it
				// back.
				defaultColor = song.transform.GetComponent<UnityEngine.UI.Image>().color;
				song.transform.GetComponent<UnityEngine.UI.Image>().color = choosenColor;
			}
			songRow = song;
		}
		
		public Song getSong () {
			return ReferenceEquals (songRow, null) ? null : songRow.GetComponent<SongRowController> ().Song;
		}
	}
}
