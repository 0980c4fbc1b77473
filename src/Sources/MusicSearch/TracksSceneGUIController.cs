/*
 * Builds and runs a song-browsing screen with three difficulty tabs (easy, normal, hard) and a
 * hidden list that holds every song. UI objects under the "UI" root are looked up by path, and the
 * button lookups are cached on first use. Awake hooks the button release handlers, and the
 * scene-close event unhooks them all, including itself. Start reads the camera's visible width
 * into mySize, uses it to place buttons and size rows, fills the lists from the songs manager, and
 * shows the easy list first. Clicking a tab enables that list, disables the others and slides the
 * tab buttons with SmoothMove coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Torvotor.GUI;
using Torvotor.Midi;
using Torvotor.Utils;
using UnityEngine.UI;

using Midi.Helpers;

public class TracksSceneGUIController : MonoBehaviour
{

    private const string LISTS_PATH = "MusicFolderSearch/Lists/";

    [HideInInspector]
    public VerticalSliderList easyList;
    [HideInInspector]
    public VerticalSliderList normalList;
    [HideInInspector]
    public VerticalSliderList hardList;
    [HideInInspector]
    public VerticalSliderList tmpList;

    private GUIButton _backButton;
    private GUIButton _searchButton;
    private GUIButton _cleanButton;

    private GUIButton _easyListButton;
    private GUIButton _normalListButton;
    private GUIButton _hardListButton;

    private Text searchField;
    private InputField inputField;

    private List<VerticalSliderList> listOfLists;

    [HideInInspector]
    public List<SongRowTracks> songsList = new List<SongRowTracks>();


    /// <summary>
    /// Tab buttons in the order easy, normal, hard, so index i matches listOfLists[i] and tab
    /// number i+1.
    /// </summary>
    private List<GUIButton> list = new List<GUIButton>();

    private SongRowTracks listElement;
    private SongRowTracks listElement2;
    private SongsManager songManager;

    /// <summary>
    /// Last tab number passed to changeListsPosition (1 to 3); it starts at 0, so the first click
    /// on any tab runs, even on the easy tab that is already showing.
    /// </summary>
    private int lastClicked;

    /// <summary>
    /// Visible world width of the orthographic camera, set in Start, and the unit for all layout
    /// values below.
    /// </summary>
    private float mySize;

    private GUIButton backButton
    {
        get
        {
            // Unity's == null is also true for a destroyed object, so a destroyed button is looked
            // up again rather than returned.
            if (_backButton == null)
                _backButton = GameObject.Find("UI").transform.FindChild("Buttons/BackButton").GetComponent<GUIButton>();
            return _backButton;
        }
    }

    private GUIButton searchButton
    {
        get
        {
            if (_searchButton == null)
                _searchButton = GameObject.Find("UI").transform.FindChild("Buttons/SearchButton").GetComponent<GUIButton>();
            return _searchButton;
        }
    }

    private GUIButton cleanButton
    {
        get
        {
            if (_cleanButton == null)
                _cleanButton = GameObject.Find("UI").transform.FindChild("Buttons/CleanSearchField").GetComponent<GUIButton>();
            return _cleanButton;
        }
    }

    private GUIButton easyListButton
    {
        get
        {
            if (_easyListButton == null)
                _easyListButton = GameObject.Find("UI").transform.FindChild("MusicFolderSearch/Lists/Easy").GetComponent<GUIButton>();
            return _easyListButton;
        }
    }

    private GUIButton normalnListButton
    {
        get
        {
            if (_normalListButton == null)
                _normalListButton = GameObject.Find("UI").transform.FindChild("MusicFolderSearch/Lists/Normal").GetComponent<GUIButton>();
            return _normalListButton;
        }
    }


    private GUIButton hardListButton
    {
        get
        {
            if (_hardListButton == null)
                _hardListButton = GameObject.Find("UI").transform.FindChild("MusicFolderSearch/Lists/Hard").GetComponent<GUIButton>();
            return _hardListButton;
        }
    }

    public void SetPlaceHolder()
    {
    }

    void Start()
    {
        // These getters run lazily, so they already resolved when Awake subscribed to them.
        easyListButton.IsScalable = false;
        normalnListButton.IsScalable = false;
        hardListButton.IsScalable = false;

        this.list.Add(easyListButton);
        this.list.Add(normalnListButton);
        this.list.Add(hardListButton);

        // Must be ready before CreateLists, which reads SortedSongs from it.
        songManager = GameManager.Instance.SongsManager;

        inputField = GameObject.Find("UI").transform.FindChild("MusicFolderSearch/SearchPanel/InputField").GetComponent<InputField>();
        searchField = GameObject.Find("UI").transform.FindChild("MusicFolderSearch/SearchPanel/InputField/Text").GetComponent<Text>();

        easyList = GameObject.Find("UI").transform.FindChild(LISTS_PATH + "Easy/SongsList").GetComponent<VerticalSliderList>();
        normalList = GameObject.Find("UI").transform.FindChild(LISTS_PATH + "Normal/SongsList").GetComponent<VerticalSliderList>();
        hardList = GameObject.Find("UI").transform.FindChild(LISTS_PATH + "Hard/SongsList").GetComponent<VerticalSliderList>();
        tmpList = GameObject.Find("UI").transform.FindChild(LISTS_PATH + "TempList/SongsList").GetComponent<VerticalSliderList>();

        listOfLists = new List<VerticalSliderList>();

        listOfLists.Add(easyList);
        listOfLists.Add(normalList);
        listOfLists.Add(hardList);


        // Height 2*orthographicSize times aspect gives the width, e.g. size 5 and aspect 1.6 give
        // 16.
        mySize = 2 * (Camera.main.orthographicSize) * Camera.main.aspect;
        this.ChangePosition(this.backButton.transform, 0.5f);
        this.ChangePosition(this.searchButton.transform, 2.5f);
        this.ChangePosition(this.inputField.transform.parent.transform, 10.4f);
        this.ChangePosition(this.cleanButton.transform, 11.06f);

        // Row spacing grows with screen width: width 16 gives (208-208)/3 = 0, and width 20 gives
        // (260-208)/3 ≈ 17.33.
        float positionDifference = (13 * mySize - 208) / 3;

        easyList.JumpValue = -100; // equivalent to turning off snapDistance.
        easyList.RowsDifference = positionDifference;

        normalList.JumpValue = -100;
        normalList.RowsDifference = positionDifference;

        hardList.JumpValue = -100;
        hardList.RowsDifference = positionDifference;

        // Rows are added while every list is still enabled; the loop below then disables the three
        // tab lists.
        this.CreateLists();

        // tmpList is not in listOfLists, so it keeps its default collider, snap and spacing
        // settings and is never disabled here.
        foreach (VerticalSliderList list in listOfLists)
        {
            // Collider width scales with the screen; only x changes and the existing y is kept.
            list.GetComponent<BoxCollider2D>().size = new Vector2(mySize * 50, list.GetComponent<BoxCollider2D>().size.y);
            list.SetColidderPosition = new Vector2(-40, 1.349992f);
            list.DisableList();
        }

        // Only the easy list is left enabled, so it is the one shown when the scene opens.
        easyList.EnableList();

    }

    void Awake()
    {
        // The event is reached through the type, so this handler outlives the object unless it is
        // removed on scene close.
        LoadingSceneController.OnCloseSceneEvent += new LoadingSceneController.CloseSceneEventHandler(LoadingSceneController_OnCloseEvent);

        this.backButton.RealaseEvent += new System.EventHandler<System.EventArgs>(BackButtonEvent);
        this.searchButton.RealaseEvent += new System.EventHandler<System.EventArgs>(SearchButtonEvent);
        this.cleanButton.RealaseEvent += new System.EventHandler<System.EventArgs>(CleanButtonEvent);

        this.easyListButton.RealaseEvent += new System.EventHandler<System.EventArgs>(EasyListButtonEvent);
        this.normalnListButton.RealaseEvent += new System.EventHandler<System.EventArgs>(NormalnListButtonEvent);
        this.hardListButton.RealaseEvent += new System.EventHandler<System.EventArgs>(HardListButtonEvent);
    }

    void LoadingSceneController_OnCloseEvent()
    {
        // A new delegate for the same method and target compares equal, so -= removes the one
        // added in Awake.
        this.backButton.RealaseEvent -= new System.EventHandler<System.EventArgs>(BackButtonEvent);
        this.searchButton.RealaseEvent -= new System.EventHandler<System.EventArgs>(SearchButtonEvent);
        this.cleanButton.RealaseEvent -= new System.EventHandler<System.EventArgs>(CleanButtonEvent);

        this.easyListButton.RealaseEvent -= new System.EventHandler<System.EventArgs>(EasyListButtonEvent);
        this.normalnListButton.RealaseEvent -= new System.EventHandler<System.EventArgs>(NormalnListButtonEvent);
        this.hardListButton.RealaseEvent -= new System.EventHandler<System.EventArgs>(HardListButtonEvent);

        LoadingSceneController.OnCloseSceneEvent -= new LoadingSceneController.CloseSceneEventHandler(LoadingSceneController_OnCloseEvent);
    }

    void Update()
    {
        // go to main menu
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape does the same as the back button.
            LoadingSceneController.LoadScene("MainMenuScene");
        }
    }

    void ChangePosition(Transform obj, float value = 1)
    {
        // The margin is value sixteenths of the screen width; with width 16 and value 2.5 the
        // margin is 2.5. The object must carry a ScreenRelativePosition.
        obj.GetComponent<ScreenRelativePosition>().verticalMargin = (mySize / 16) * value;
    }

    private void CreateLists()
    {

        // Running counts per difficulty, used to give every second row of each list the other
        // background.
        int proEasy = 0, proNormal = 0, proHard = 0;
        foreach (SongHelper_v2 song in songManager.SortedSongs)
        {
            // Each song gets two rows: the first goes to its difficulty list, the second always
            // goes to the hidden list and to songsList.
            listElement = Instantiate(Resources.Load<SongRowTracks>("Prefabs/TracksScene/SongRowTracks"));
            listElement2 = Instantiate(Resources.Load<SongRowTracks>("Prefabs/TracksScene/SongRowTracks"));

            // Row scale is a 1/800 share of the screen width, e.g. 16/50/16 = 0.02.
            listElement.transform.localScale = new Vector3(mySize / 50f / 16f, mySize / 50f / 16f, 1);
            listElement2.transform.localScale = new Vector3(mySize / 50f / 16f, mySize / 50f / 16f, 1);
            listElement.ChangeRelativePosition(mySize / 16);
            listElement2.ChangeRelativePosition(mySize / 16);

            listElement.Song = new Song(song);
            listElement2.Song = new Song(song);

            if (song.DifficultyLevel == Difficulty.SongsDifficultyLevel.Easy)
            {
                listElement.SetSongLevel(1); //easy
                listElement2.SetSongLevel(1);//easy

                // Rows at odd positions within their own list (second, fourth...) get the other
                // background, so the stripes alternate per list, not across all songs.
                if (proEasy % 2 != 0) listElement.SetBackground(false);
                this.easyList.AddElementToList(listElement.transform);
                proEasy++;
            }
            else if (song.DifficultyLevel == Difficulty.SongsDifficultyLevel.Normal)
            {
                listElement.SetSongLevel(2);//normal
                listElement2.SetSongLevel(2);//normal

                if (proNormal % 2 != 0) listElement.SetBackground(false);
                this.normalList.AddElementToList(listElement.transform);
                proNormal++;
            }
            else if (song.DifficultyLevel == Difficulty.SongsDifficultyLevel.Hard)
            {
                listElement.SetSongLevel(3);//hard
                listElement2.SetSongLevel(3);//hard
                
                if (proHard % 2 != 0) listElement.SetBackground(false);
                this.hardList.AddElementToList(listElement.transform);
                proHard++;
            }

            // Added for every song whatever its difficulty, so the hidden list holds the full
            // sorted set.
            this.tmpList.AddElementToList(listElement2.transform);
            songsList.Add(listElement2);
        }
    }

    /* przełączanie listalist na ekranie */
    private void changeListsPosition(int number)
    {
        // Clicking the tab that is already shown does nothing, which also keeps the list from
        // scrolling back to the top.
        if (this.lastClicked != number)
        {
            // stop the buttons' moves still running from an earlier choice
            StopAllCoroutines();

            // turn off all lists
            for (int i = 0; i <= 2; i++)
            {
                this.listOfLists[i].DisableList();
            }

            // turn on specified list
            this.listOfLists[number - 1].EnableList();

            // move the button down to make it work
            for (int i = 2; i <= number; i++)
            {
                // Tab buttons up to the chosen one move to their enabled place, e.g. number 3
                // moves the normal and hard buttons; the easy button (index 0) is never moved.
                StartCoroutine(this.SmoothMove("enabled", this.list[i - 1], i));
            }

            // move the button below to make it work
            for (int i = 3; i > number; i--)
            {
                // Buttons after the chosen one move to their disabled place, e.g. number 1 moves
                // hard then normal, number 2 moves only hard.
                StartCoroutine(this.SmoothMove("disabled", this.list[i - 1], i));
            }

            this.lastClicked = number;
            // The newly shown list is scrolled back to its top each time the tab changes.
            this.listOfLists[number - 1].ListPositionY = 0;
            this.listOfLists[number - 1].ResetSlider();
        }
    }

    /* button events */

    void EasyListButtonEvent(object sender, System.EventArgs e)
    {
        this.changeListsPosition(1);
    }

    void NormalnListButtonEvent(object sender, System.EventArgs e)
    {
        this.changeListsPosition(2);
    }

    void HardListButtonEvent(object sender, System.EventArgs e)
    {
        this.changeListsPosition(3);
    }

    void BackButtonEvent(object sender, System.EventArgs e)
    {
        LoadingSceneController.LoadScene("MainMenuScene");
    }

    void SearchButtonEvent(object sender, System.EventArgs e)
    {
        // Selecting and activating the field gives it focus so the user can type straight away.
        inputField.Select();
        inputField.ActivateInputField();
    }

    void CleanButtonEvent(object sender, System.EventArgs e)
    {
        inputField.text = string.Empty;
    }

    /* Smooth Move funciton*/
    public IEnumerator SmoothMove(string direction, GUIButton list, int i)
    {
        // Vertical spacing between two tab buttons in their enabled places.
        float rowDiff = 1; // odleglosc od 1 do 2 przycisku
        float yVelocity = 0.0f;
        float smoothTime = 0.1f;
        // Both targets are relative to the easy button, which stays still; with its y = 1 and i =
        // 2, enabled gives 0 and disabled gives -1 + 2.1 - 3 = -1.9.
        float enabledPosition = this.easyListButton.transform.localPosition.y - rowDiff * (i - 1);
        float disabledPosition = -this.easyListButton.transform.localPosition.y + 2.1f - rowDiff * (i + 1);
        float targetPosition;
        if (direction == "enabled")
        {
            targetPosition = enabledPosition;
        }
        else
        {
            targetPosition = disabledPosition;
        }
        float difference;
        do
        {
            // yVelocity is passed by ref and kept across frames, which SmoothDamp needs to ease
            // smoothly; smoothTime 0.1 is roughly the time taken to arrive.
            float newPosition = Mathf.SmoothDamp(list.transform.localPosition.y, targetPosition, ref yVelocity, smoothTime);
            list.transform.localPosition = new Vector3(list.transform.localPosition.x, newPosition, list.transform.localPosition.z);
            difference = list.transform.localPosition.y - targetPosition;
            // Waits one frame between steps, so the move runs over several frames.
            yield return 0;
        }
        while (Mathf.Abs(difference) >= 0.05f);

        // The loop stops within 0.05 of the target, so the last step snaps the button exactly into
        // place.
        list.transform.localPosition = new Vector3(list.transform.localPosition.x, targetPosition, list.transform.localPosition.z);

    }


}
