/*
 * Builds three song lists, one per difficulty, from the song manager's sorted songs and shows one
 * at a time when its tab button is pressed, sliding the tab buttons into place with SmoothMove.
 * Pressing a row highlights it through ChoosenSong and enables the Next button. Pressing Next
 * loads and loops the chosen song in the MIDI player, opens the left menu and hides the popup.
 * Child objects are found by path on first access and cached. Button handlers are attached in
 * Awake and detached when the loading scene raises its close event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Torvotor.Midi;
using Torvotor.GUI;
using Midi.Helpers;
using TouchScript.Gestures;

public class ListsController : MonoBehaviour
{
	
	private const string PREFAB_PATH = "Prefabs/GameScene/SongRowChoosePopup";
	private const int JUMP_VALUE = -50;

	private List<VerticalSliderList> listOfLists;
	private List<GUIButton> listOfButtons;
	/// <summary>
	/// Holds the parent name of the enabled list. It stays empty until Start sets it to Easy, so
	/// the RefreshTicks call from the first OnEnable disables every list.
	/// </summary>
	private string activList = string.Empty;

	private VerticalSliderList easyList;
	private VerticalSliderList normalList;
	private VerticalSliderList hardList;
	private MidiPlayer midiPlayer;
	public ChoosenSong choosenSong = new ChoosenSong ();
	private GUIButton _nextButton;
	private GUIButton _easyButton;
	private GUIButton _normalButton;
	private GUIButton _hardButton;
	/// <summary>
	/// Tab index from 1 to 3. It starts at 0, so the first tab press always runs
	/// changeListsPosition.
	/// </summary>
	private int lastClicked;
	private Color color = new Color (0, 0, 0, 0);
	private List<GUIButton> listOfItems;


	/// <summary>
	/// Not cached, so each access searches the scene again.
	/// </summary>
	private ModeChoosePopup popup {
		get {
			return FindObjectOfType<ModeChoosePopup> ();
		}
	}

	/// <summary>
	/// The order Easy, Normal, Hard matches the numbers 1 to 3 passed to changeListsPosition, as in
	/// ListOfButtons.
	/// </summary>
	private List<VerticalSliderList> ListOfLists {
		get {
			if (listOfLists == null) {
				listOfLists = new List<VerticalSliderList> ();
				listOfLists.Add (EasyList);
				listOfLists.Add (NormalList);
				listOfLists.Add (HardList);
			}
			return listOfLists;
		}
	}

	private List<GUIButton> ListOfButtons {
		get {
			if (listOfButtons == null) {
				listOfButtons = new List<GUIButton> ();
				listOfButtons.Add (easyButton);
				listOfButtons.Add (normalButton);
				listOfButtons.Add (hardButton);
			}
			return listOfButtons;
		}
	}

	private VerticalSliderList EasyList {
		get {
			if (easyList == null) {
				easyList = transform.FindChild ("Easy/SongList").GetComponent<VerticalSliderList> ();
				easyList.JumpValue = JUMP_VALUE;		
			}
			return easyList;
		}
	}

	private VerticalSliderList NormalList {
		get {
			if (normalList == null) {
				normalList = transform.FindChild ("Normal/SongList").GetComponent<VerticalSliderList> ();
				normalList.JumpValue = JUMP_VALUE;
			}
			return normalList;
		}
	}

	private VerticalSliderList HardList {
		get {
			if (hardList == null) {
				hardList = transform.FindChild ("Hard/SongList").GetComponent<VerticalSliderList> ();
				hardList.JumpValue = JUMP_VALUE;
			}
			return hardList;
		}
	}

	private MidiPlayer MidiPlayer {
		get {
			if (midiPlayer == null) {
				midiPlayer = FindObjectOfType<MidiPlayer> ();
			}
			return midiPlayer;
		}
	}

	private GUIButton nextButton {
		get {
			if (_nextButton == null) {
				_nextButton = transform.parent.FindChild ("NextButton").GetComponent<GUIButton> ();
			}
			return _nextButton;
		}
	}

	private GUIButton easyButton {
		get {
			if (_easyButton == null) {
				_easyButton = transform.FindChild ("Easy").GetComponent<GUIButton> ();
				_easyButton.IsScalable = false;
			}
			return _easyButton; 
		}
	}

	private GUIButton normalButton {
		get {
			if (_normalButton == null) {
				_normalButton = transform.FindChild ("Normal").GetComponent<GUIButton> ();
				_normalButton.IsScalable = false;
			}
			return _normalButton; 
		}
	}

	private GUIButton hardButton {
		get {
			if (_hardButton == null) {
				_hardButton = transform.FindChild ("Hard").GetComponent<GUIButton> ();
				_hardButton.IsScalable = false;
			}
			return _hardButton; 
		}
	}

	private SongsManager songManager {
		get {
			return GameManager.Instance.SongsManager;
		}
	}

	public void DisablePlayButton ()
	{
		choosenSong.setDefault ();
		nextButton.State = GUIButtonState.DISABLED;
	}

	public void SetListsToDefaultPosition ()
	{
		ResetListsPositions ();
		foreach (var list in ListOfLists) {
			list.DisableList ();
		}
		EasyList.EnableList ();
	}

	void Awake ()
	{
		// The close-scene event is static, so the handler removes itself there; otherwise the
		// event would keep a reference to this instance.
		LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;
		easyButton.RealaseEvent += easyButton_RealaseEvent;
		normalButton.RealaseEvent += normalButton_RealaseEvent;
		hardButton.RealaseEvent += hardButton_RealaseEvent;
		nextButton.RealaseEvent += nextButton_RealaseEvent;
	}

	void LoadingSceneController_OnCloseSceneEvent ()
	{
		easyButton.RealaseEvent -= easyButton_RealaseEvent;
		normalButton.RealaseEvent -= normalButton_RealaseEvent;
		hardButton.RealaseEvent -= hardButton_RealaseEvent;
		nextButton.RealaseEvent -= nextButton_RealaseEvent;
		// listOfItems is created by createLists, which Start calls, so this handler expects Start
		// to have run.
		foreach (var item in listOfItems) {
			item.RealaseEvent -= RealaseEvent;
		}
		GameManager.Instance.ChoosenSong = null;
		LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
	}

	void OnEnable ()
	{
		RefreshTicks ();
	}

	void Start ()
	{ 
		activList = "Easy";
		// Next stays disabled, with its collider off, until a row is picked and enableNextButton
		// turns both back on.
		nextButton.State = GUIButtonState.DISABLED;
		nextButton.GetComponent<BoxCollider2D> ().enabled = false;
		easyButton.IsScalable = false;
		normalButton.IsScalable = false;
		hardButton.IsScalable = false;
		nextButton.IsScalable = false;
		// These lines use the raw fields. They are already set because OnEnable runs before Start,
		// and RefreshTicks reaches every list through ListOfLists.
		easyList.JumpValue = - 100;
		easyList.RowsDifference = 0f;
		normalList.JumpValue = - 100;
		normalList.RowsDifference = 0f;
		hardList.JumpValue = - 100;
		hardList.RowsDifference = 0f;
		createLists ();
		RefreshTicks ();

		foreach (var list in ListOfLists) {
			list.SetColidderPosition = new Vector2 (- 40.66237f, 1.369008f); 
			list.ChangerSliderRightMargin (1.3f);
			list.SliderOn = false;
			list.ChangeSliderHeight (85f);
			list.RescaleSize (1.2f);
			list.DisableList ();
		}
		EasyList.EnableList ();
	}

	void RefreshTicks ()
	{
		// Lists are enabled before the row search and disabled again afterwards, except the one
		// whose parent name equals activList. GetComponentsInChildren without includeInactive
		// skips inactive objects.
		foreach (var list in ListOfLists) {
			list.EnableList ();
		}
		foreach (var row in GetComponentsInChildren<ChooseSongRow>()) {
			row.SetTick ();
		}
		foreach (var list in ListOfLists) {
			if (activList != list.transform.parent.name) {
				list.DisableList ();
			}
		} 
	}

	private void ResetListsPositions ()
	{
		// These y values match what SmoothMove computes while Easy is open: -3.5 for Normal's
		// lowered position and -4.5 for Hard's.
		EasyList.transform.parent.localPosition = new Vector3 (0, 2.6f, -40f);
		NormalList.transform.parent.localPosition = new Vector3 (0, - 3.5f, - 40f);
		HardList.transform.parent.localPosition = new Vector3 (0f, - 4.5f, - 40f);
	}

	private void createLists ()
	{
		listOfItems = new List<GUIButton> ();

		int i = 0;
		int j = 0;
		int h = 0;

		// Each row goes into the list for its song's difficulty. A song with any other difficulty
		// value is still instantiated and subscribed, but added to no list.
		foreach (var song in songManager.SortedSongs) {
			var row = Instantiate (Resources.Load<ChooseSongRow> (PREFAB_PATH));
			row.Song = new Song (song);

			if (song.DifficultyLevel == Midi.Helpers.Difficulty.SongsDifficultyLevel.Easy) {
				row.SetSongLevel (1);
				// Each list keeps its own counter, so backgrounds alternate within that list: easy
				// rows with i of 1 and 3 get SetBackground(false), and rows with i of 0 and 2 keep
				// the default.
				if (i % 2 != 0) {
					row.SetBackground (false);
				}
				EasyList.AddElementToList (row.transform);
				i++;
			
			} else if (song.DifficultyLevel == Midi.Helpers.Difficulty.SongsDifficultyLevel.Normal) {
				row.SetSongLevel (2);
				if (j % 2 != 0) {
					row.SetBackground (false);
				}
				NormalList.AddElementToList (row.transform);
				j++;
			} else if (song.DifficultyLevel == Midi.Helpers.Difficulty.SongsDifficultyLevel.Hard) {
				row.SetSongLevel (3);
				if (h % 2 != 0) {
					row.SetBackground (false);
				}
				HardList.AddElementToList (row.transform);
				h++;
			}
			row.transform.localScale = new Vector3 (1, 1, 1);
			GUIButton item = row.GetComponent<GUIButton> ();
			item.RealaseEvent += RealaseEvent;
			item.IsScalable = false;
			listOfItems.Add (item);
			row.IsActive = song.Purchased;
		}
	}

	private void changeListsPosition (int number)
	{
		// Pressing the tab that is already open does nothing. StopAllCoroutines halts moves still
		// running from an earlier press, so two SmoothMove loops never drive the same button.
		if (lastClicked != number) {
			StopAllCoroutines ();
			for (int k = 0; k < listOfLists.Count; k++) {
				listOfLists [k].DisableList ();
			}
			listOfLists [number - 1].EnableList ();
			activList = listOfLists [number - 1].transform.parent.name;
			// Buttons 2 up to number move up under Easy, and buttons above number move down. For
			// example, number 2 raises Normal and lowers Hard. The Easy button itself never moves.
			for (int l = 2; l <= number; l++) {
				StartCoroutine (SmoothMove (true, ListOfButtons [l - 1], l));

			}
			for (int m = listOfLists.Count; m > number; m--) {
				StartCoroutine (SmoothMove (false, ListOfButtons [m - 1], m));
			}
			lastClicked = number;
			listOfLists [number - 1].ListPositionY = 0;
			listOfLists [number - 1].ResetSlider ();
		}
	}

	private void enableNextButton ()
	{
		nextButton.GetComponent<Animation> ().Play ("NextButtonAnimation");
		nextButton.GetComponent<BoxCollider2D> ().enabled = true;
		nextButton.State = GUIButtonState.ENABLED;
	}

	public IEnumerator SmoothMove (bool enabled,GUIButton list, int i) 
	{
		float rowDiff = 1;
		float yVelocity = 0.0F;
		float smoothTime = 0.1f;
		// With the Easy button at y 2.6, i = 2 gives a raised position of 1.6 and a lowered one of
		// -2.6 + 2.1 - 3 = -3.5. i = 3 gives 0.6 and -4.5.
		float enabledPosition = easyButton.transform.localPosition.y - rowDiff * (i - 1);
		float disabledPosition = - easyButton.transform.localPosition.y + 2.1f - rowDiff * (i + 1);
		float targetPosition;
		if (enabled) {
			targetPosition = enabledPosition;
		} else {
			targetPosition = disabledPosition;
		}
		float difference;
		// SmoothDamp eases toward the target once per frame until the gap is under 0.05, then the
		// position is snapped onto the target.
		do {
			float newPosition = Mathf.SmoothDamp (list.transform.localPosition.y, targetPosition,  ref yVelocity, smoothTime);
			list.transform.localPosition = new Vector3 (list.transform.localPosition.x, newPosition, list.transform.localPosition.z);
			difference = list.transform.localPosition.y - targetPosition;
			yield return 0;
		} while (Mathf.Abs (difference) >= 0.05f);
		list.transform.localPosition = new Vector3 (list.transform.localPosition.x, targetPosition, list.transform.localPosition.z);
	}

	private void hardButton_RealaseEvent (object sender, System.EventArgs e)
	{
		changeListsPosition (3);
	}

	private void normalButton_RealaseEvent (object sender, System.EventArgs e)
	{
		changeListsPosition (2);
	}

	private void easyButton_RealaseEvent (object sender, System.EventArgs e)
	{
		changeListsPosition (1);
	}

	private void RealaseEvent (object sender, System.EventArgs e)
	{
		// The sender is the row's ReleaseGesture. Rows whose GUIButton is DISABLED are ignored and
		// leave the selection unchanged.
		var item = sender as ReleaseGesture;
		if (item.GetComponent<GUIButton> ().State != GUIButtonState.DISABLED) {
			enableNextButton ();
			choosenSong.setSong (item.gameObject);
		}
	}

	private void nextButton_RealaseEvent (object sender, System.EventArgs e)
	{
		// An exception in any step ends the sequence there and is discarded, so the popup stays
		// open. getSong needs a selected row.
		try {
			MidiPlayer.LoadSong (choosenSong.getSong ());
			GameManager.Instance.ChoosenSong = choosenSong.getSong ();
			MidiPlayer.PlayLoop ();
			FindObjectOfType<LeftMenuController> ().Open ();
			DisablePlayButton ();
			popup.gameObject.SetActive (false);
			FindObjectOfType<LeftMenuController>().playButton.GetComponent<Animation>().Play();
		} catch (System.Exception) {
			
		}
	}

	/// <summary>
	/// Tracks the single highlighted row. Its Background image color is saved before it is painted
	/// with the selected color, and restored when another row is chosen or setDefault is called.
	/// </summary>
	public class ChoosenSong
	{
		private Color defaultColor;
		private GameObject songRow;
		private Color choosenColor = Constants.Colors.selectedSongRowColor;

		public void setDefault ()
		{
			if (songRow != null) {
				songRow.transform.FindChild ("Background").GetComponent<UnityEngine.UI.Image> ().color = defaultColor;
				songRow = null;
			}
		}

		public void setSong (GameObject song)
		{
			if (songRow != null) {
				setDefault ();
			}
			// Picking the row that is already selected still works: setDefault first restores its
			// saved color, which is then saved again.
			defaultColor = song.transform.FindChild ("Background").GetComponent<UnityEngine.UI.Image> ().color;
			song.transform.FindChild ("Background").GetComponent<UnityEngine.UI.Image> ().color = choosenColor;
			songRow = song;
		}

		public Song getSong ()
		{
			// Requires a selected row. After setDefault, songRow is null and this call throws.
			return songRow.GetComponent<ChooseSongRow> ().Song;
		}
	}
}
