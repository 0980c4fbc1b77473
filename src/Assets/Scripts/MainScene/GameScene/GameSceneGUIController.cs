/*
 * Runs the game scene's on-screen controls and routes button and Escape presses to the MIDI
 * player, the game controller, the left menu, the mini keyboard and the mode/song chooser. Awake
 * subscribes the menu, back and end-popup buttons, and the loading scene's close event removes
 * those handlers again. Start needs an active ModeChoosePopup, sets the menu button sprite for
 * multiplayer or single play, and then calls Restore, which returns to the saved mode and song
 * when the scene was reopened from settings. Most scene objects are fetched lazily and cached in
 * private fields, so the first access performs the search.
 */
using UnityEngine;
using System;
using Torvotor.GUI;
using Midi.Helpers;
using GameScene;
using GameScene.Camera;
using System.Collections.Generic;
using Midi;
using Torvotor.Midi;
using Torvotor.Games;


public class GameSceneGUIController : MonoBehaviour
{
    /// <summary>
    /// The menu button swaps between these sprites depending on multiplayer state, game mode and
    /// the multiplayer pause toggle.
    /// </summary>
    public Sprite menuSprite;
    public Sprite pauseSprite;
    public Sprite playSprite;
    public Sprite settingsSprite;

    private MiniKeyboardController _miniKeyboardController;
    private GameController _gameController;
    private GUIButton _menuButton;
    private GUIButton _backButton;
    private LeftMenuController _leftMenuController;
    private EndSongPopup endPopup;
    private MidiPlayer player;
    private GameObject chooseSong;
    private GameObject chooseMode;
    private MetronomeGUIController metronomeGUIController;
    private CameraController camController;
    private EndSongPopup _endSongPopup;
    private SongNameGS songTime;
    private ScoresController sController;
    private GameObject chooseMain;
    /// <summary>
    /// Cleared when PlayMusic starts a song and exposed read-only through the property below.
    /// </summary>
    private bool dontAllowToPlayMetronome;
    /// <summary>
    /// Song length in seconds, set by PlayMusic, which timeCounter uses as the upper bound for
    /// updating the time display.
    /// </summary>
    private int _songTime;
    private SettingsController settingsController;
    /// <summary>
    /// True while the multiplayer menu button shows the pause sprite; menuEvent flips it on each
    /// press.
    /// </summary>
    private bool multiplayerPause = true;

    public bool DontAllowToPlayMetronome { get { return dontAllowToPlayMetronome; } }

    /// <summary>
    /// No cache here: GetComponent runs on every access against this same GameObject.
    /// </summary>
    private MPGameController mpGameController { get { return GetComponent<MPGameController>(); } }

    /// <summary>
    /// The cached getters test with Unity's overloaded == null, so a destroyed object also counts
    /// as null and the search runs again on the next access.
    /// </summary>
    private MiniKeyboardController miniKeyboardController
    {
        get
        {
            if (_miniKeyboardController == null)
            {
                _miniKeyboardController = FindObjectOfType<MiniKeyboardController>();
            }
            return _miniKeyboardController;
        }
    }
    private GameController gameController
    {
        get
        {
            if (_gameController == null)
            {
                _gameController = FindObjectOfType<GameController>();
            }
            return _gameController;
        }
    }
    private GUIButton menuButton
    {
        get
        {
            if (_menuButton == null)
            {
                _menuButton = GameObject.Find("UI").transform.Find("Bars/keyboardNavigation/MenuButton").GetComponent<GUIButton>();
            }
            return _menuButton;
        }
    }

    private SpriteRenderer menuButtonSpriteRenderer
    {
        get { return menuButton.GetComponent<SpriteRenderer>(); }
    }
    private GUIButton backButton
    {
        get
        {
            if (_backButton == null)
            {
                _backButton = GameObject.Find("UI/Bars/keyboardNavigation/BackButton").GetComponent<GUIButton>();
            }
            return _backButton;
        }
    }
    private LeftMenuController leftMenuController
    {
        get
        {

            if (_leftMenuController == null)
            {
                _leftMenuController = GameObject.Find("UI/Bars/leftMenu").GetComponent<LeftMenuController>();
            }
            return _leftMenuController;
        }
    }
    private EndSongPopup EndPopup
    {
        get
        {
            if (endPopup == null)
            {
                // The search runs under UI's transform instead of through a global
                // GameObject.Find, because Transform lookups also reach inactive children and the
                // popup may be hidden at this point.
                endPopup = GameObject.Find("UI").transform.FindChild("EndSongPopup").GetComponent<EndSongPopup>();
            }
            return endPopup;
        }
    }
    private MidiPlayer Player
    {
        get
        {
            if (player == null)
            {
                player = FindObjectOfType<MidiPlayer>();
            }
            return player;
        }
    }
    private GameObject ChooseSong
    {
        get
        {
            if (chooseSong == null)
            {
                // GameObject.Find returns only active objects, so if this object is inactive on
                // first access the field stays null and the search is retried on the next access.
                chooseSong = GameObject.Find("ModeChoose/ModeSongChoosePopup/SongChoose");

            }
            return chooseSong;
        }
    }
    private GameObject ChooseMode
    {
        get
        {
            if (chooseMode == null)
            {
                chooseMode = GameObject.Find("ModeChoose/ModeSongChoosePopup/ModeChoose");

            }
            return chooseMode;
        }
    }
    private MetronomeGUIController MetronomeGUIController
    {
        get
        {
            if (metronomeGUIController == null)
            {
                metronomeGUIController = FindObjectOfType<MetronomeGUIController>();
            }
            return metronomeGUIController;
        }
    }

    private CameraController cameraController
    {
        get
        {
            if (camController == null)
            {
                camController = UnityEngine.Camera.main.GetComponent<CameraController>();
            }
            return camController;
        }
    }

    /// <summary>
    /// FindObjectOfType skips inactive objects, so this is null while the popup is hidden;
    /// backAction checks for that null before reading IsShow.
    /// </summary>
    private EndSongPopup endSongPopup
    {
        get
        {
            if (_endSongPopup == null)
            {
                _endSongPopup = FindObjectOfType<EndSongPopup>();
            }
            return _endSongPopup;
        }
    }

    public SongNameGS SongTime
    {
        get
        {
            if (songTime == null)
            {
                songTime = FindObjectOfType<SongNameGS>();
            }
            return songTime;
        }
    }

    private ScoresController SController
    {
        get
        {
            if (sController == null)
            {
                sController = FindObjectOfType<ScoresController>();
            }
            return sController;
        }
    }
    /// <summary>
    /// Not cached, so FindObjectOfType runs on every access.
    /// </summary>
    private TutorialController tutorialController
    {
        get
        {
            return FindObjectOfType<TutorialController>();
        }
    }

    public SettingsController SettingsController
    {
        get
        {
            if (settingsController == null)
            {
                settingsController = FindObjectOfType<SettingsController>();
            }
            return settingsController;
        }
    }

    /// <summary>
    /// Subscribing in Awake places the handlers before any Start runs; they are removed in
    /// LoadingSceneController_OnCloseEvent.
    /// </summary>
    protected void Awake()
    {
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseEvent;

        menuButton.RealaseEvent += menuEvent;
        backButton.RealaseEvent += backEvent;
        EndPopup.nextButton.RealaseEvent += nextEvent;
        EndPopup.songListButton.RealaseEvent += songListEvent;
        EndPopup.repeatButton.RealaseEvent += repeatEvent;
    }

    protected void Start()
    {
        // FindObjectOfType needs the popup to be active at this point, and chooseMain must be set
        // before Restore and backAction use it.
        chooseMain = FindObjectOfType<ModeChoosePopup>().gameObject;

        // The metronome always starts disabled when this scene opens.
        MetronomeManagerScript.Instance.settings.metronomeOnSettings = false;
        Metronome.Instance.gameObject.SetActive(false);
        //Check if tutorial is to be done
        if (GameManager.Instance.GameSettings.GSModeChooseTutorial)
        {
            // The flag is cleared and saved before the tutorial starts, so it is shown only once.
            GameManager.Instance.GameSettings.GSModeChooseTutorial = false;
            GameManager.Instance.GameSettings.Save();
            tutorialModeChoose();
        }

        #region MULTIPLAYER
        if (GameManager.Instance.IsMultiplayer)
        {
            mpGameController.enabled = true;
            menuButtonSpriteRenderer.sprite = pauseSprite;
            menuButton.Image = pauseSprite;
            // The pause sprite is shown at 0.8 scale and the menu sprite at 0.7; StartScale is set
            // to the same value right after, so the two stay in step.
            menuButton.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            menuButton.StartScale = menuButton.transform.localScale;
        }
        else
        {
            menuButtonSpriteRenderer.sprite = menuSprite;
            menuButton.Image = menuSprite;
            menuButton.transform.localScale = new Vector3(0.7f,0.7f,1f);
            menuButton.StartScale = menuButton.transform.localScale;
        }
        #endregion
        // Restore returns at once unless the scene was reopened from settings.
        Restore();
    }

    protected void Update()
    {
        //if back key( or esc key) is pressed
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            backAction();
        }
    }

    /// <summary>
    /// In FreeStyle the menu button toggles the settings view (see menuEvent), so it gets the
    /// settings sprite at 0.8 scale; every other mode gets the menu sprite at 0.7.
    /// </summary>
    public void CheckMode()
    {
        if (GameController.GMode == GameController.GameMode.FreeStyle){
            menuButtonSpriteRenderer.sprite = settingsSprite;
            menuButton.Image = settingsSprite;
            menuButton.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            menuButton.StartScale = menuButton.transform.localScale;
        }
        else {
            menuButtonSpriteRenderer.sprite = menuSprite;
            menuButton.Image = menuSprite;
            menuButton.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
            menuButton.StartScale = menuButton.transform.localScale;
        }
    }

    public void PlayMusic()
    {
        dontAllowToPlayMetronome = false;
        miniKeyboardController.MoveToTopPosition();
        if (leftMenuController.IsOpen)
        {
            leftMenuController.Close();
        }
        // Scores are shown only in Career mode.
        if (GameController.GMode == GameController.GameMode.Career)
        {
            FindObjectOfType<ScoresController>().Show();
        }
        // The song name is set only when playback is not already running.
        if (!Player.IsPlaying)
        {
            SongTime.SetName(Player.Song);
        }
        // This converts the song's time string to seconds; timeCounter stops once TimeProgress
        // reaches this value.
        _songTime = TimeStringToTimeInSecondsConverter.Convert(Player.Song.Helper.Time);
        // It is started by name so that the StopCoroutine("timeCounter") call in ResetAndStop can
        // stop it, because Unity's string overload only stops coroutines that were started by
        // name.
        StartCoroutine("timeCounter");
    }

    public void EndLearningSong()
    {
        miniKeyboardController.MoveToDefaultPosition();
        leftMenuController.Open();
        Player.Stop();
    }

    /// <summary>
    /// Unlike EndLearningSong, this also hides the scores and song time, and it stops the player
    /// rather than pausing it.
    /// </summary>
    public void PauseMusic()
    {
        // pause song on pause button
        miniKeyboardController.MoveToDefaultPosition();
        leftMenuController.Open();
        FindObjectOfType<ScoresController>().Hide();
        SongTime.Hide();
        Player.Stop();
    }

    private void tutorialModeChoose()
    {
        // The tutorial steps run in the order they are added, so the child indices 1, 0 and 2
        // depend on the child order under ChooseMode.
        tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(ChooseMode.transform.GetChild(1).gameObject, "Learn Mode: Learn how to play.", false, false));
        tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(ChooseMode.transform.GetChild(0).gameObject, "Career Mode: Earn points and gain achievements.", false, false));
        tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(ChooseMode.transform.GetChild(2).gameObject, "Free Style Mode: Play whatever you want.", false, false));
        tutorialController.StartTutorial();
    }

    private void SaveScore()
    {
        EndPopup.SaveScore();
    }

    /// <summary>
    /// This resets scores, closes the end popup, stops playback and both progress coroutines, and
    /// sets TimeProgress to 0 so the next timeCounter run starts from zero.
    /// </summary>
    private void ResetAndStop()
    {
        SController.reset();
        if (EndPopup.IsShow)
        {
            EndPopup.HidePopup();
        }
        Player.Stop();
        StopCoroutine("timeCounter");
        // The string form stops only a progressBarAction coroutine that gameController started by
        // name.
        gameController.StopCoroutine("progressBarAction");
        gameController.TimeProgress = 0;
    }

    /// <summary>
    /// In multiplayer, back always leaves the match and loads MultiplayerScene. Otherwise each
    /// press closes only one layer, in this order: the tutorial, the metronome, the end-song popup,
    /// the side panel, and finally the running song, which returns to the chooser.
    /// </summary>
    private void backAction()
    {
        if (GameManager.Instance.IsMultiplayer)
        {
            GamePlatform.Instance.Match.LeaveMatch();
            GameManager.Instance.IsMultiplayer = false;
            GameManager.Instance.Game = GameManager.TypeOfGame.DEFAULT;
            LoadingSceneController.LoadScene("MultiplayerScene");
        }
        else
        {
            if (!chooseMain.activeSelf) //Ako je main choose popup visible ignorisi back
            {
                if (tutorialController.TutorialIsOpen) //If tutorial is open close it and return
                {
                    tutorialController.CloseTutorial();
                }
                else if (MetronomeGUIController != null && MetronomeGUIController.MetronomeIsOpen)
                {
                    MetronomeGUIController.MetronomeHide();
                    MetronomeManagerScript.Instance.SaveSettings();
                }
                else if (endSongPopup != null && endSongPopup.IsShow)
                {
                    // The score is saved before the popup is hidden and ResetAndStop clears the
                    // scores.
                    SaveScore();
                    endSongPopup.HidePopup();

                    if (cameraController.IsFocusOnSidePannels)
                    {
                        cameraController.HidePanel();
                    }

                    ResetAndStop();
                    chooseMain.SetActive(true);
                    leftMenuController.Close();
                    SController.Hide();
                    SongTime.Hide();

                    // FreeStyle has no song list, so it goes back to the mode chooser and stops
                    // the loop; the other modes go back to the song list.
                    if (GameController.GMode == GameController.GameMode.FreeStyle)
                    {
                        ChooseSong.SetActive(false);
                        ChooseMode.SetActive(true);
                        Player.StopLoop();
                    }
                    else
                    {
                        ChooseSong.SetActive(true);
                        ChooseMode.SetActive(false);
                    }

                    miniKeyboardController.MoveToDefaultPosition();
                }
                else if (cameraController.IsFocusOnSidePannels)
                {
                    cameraController.HidePanel();
                }
                else
                {
                    ResetAndStop();
                    chooseMain.SetActive(true);
                    leftMenuController.Close();

                    if (GameController.GMode == GameController.GameMode.FreeStyle)
                    {
                        ChooseSong.SetActive(false);
                        ChooseMode.SetActive(true);
                        Player.StopLoop();
                    }
                    else
                    {
                        ChooseSong.SetActive(true);
                        ChooseMode.SetActive(false);
                    }
                    // The metronome is reset only when the setting is on and both the metronome
                    // GUI controller and the Metronome instance exist.
                    if (GameManager.Instance.GameSettings.IsMetronomeOn &&
                        !ReferenceEquals(MetronomeGUIController, null) &&
                        !ReferenceEquals(Metronome.Instance, null))
                    {

                        MetronomeGUIController.AllowToMetronomeShow = true;
                        MetronomeGUIController.StopMusic();
                        Metronome.Instance.metOFFmove = false;
                        Metronome.Instance.gameObject.SetActive(false);
                    }
                    gameController.StopSong();
                    miniKeyboardController.MoveToDefaultPosition();

                }
            }
        }
    }

    /// <summary>
    /// The flag is cleared first so the restore runs only once per return from settings. The saved
    /// mode is then reapplied through CheckMode: non-FreeStyle modes open the left menu and reload
    /// the saved song, while FreeStyle restarts the loop.
    /// </summary>
    private void Restore()
    {
        //ako nije restor
        if (!GameManager.Instance.GameSceneFromSettings)
        {
            return;
        }

        GameManager.Instance.GameSceneFromSettings = false;

        chooseMain.GetComponent<ModeChoosePopup>().Hide();
        GameController.GMode = GameManager.Instance.GameSceneStatus.GameMode;
        this.CheckMode();

        if (GameController.GMode != GameController.GameMode.FreeStyle)
        {
            leftMenuController.Open();
            FindObjectOfType<MidiPlayer>().LoadSong(GameManager.Instance.GameSceneStatus.CurrentSong);
        }
        else
        {
            FindObjectOfType<MidiPlayer>().PlayLoop();
        }

        // It is started by name like the other coroutines here, and the camera toggle runs at the
        // end of the current frame instead of inline.
        StartCoroutine("MoveCameraToSettings");
    }

    private System.Collections.IEnumerator MoveCameraToSettings()
    {
        yield return new WaitForEndOfFrame();
        cameraController.ToggleSettings();
    }

    /// <summary>
    /// This removes every handler added in Awake, and also removes itself so it runs once per scene
    /// close.
    /// </summary>
    private void LoadingSceneController_OnCloseEvent()
    {
        menuButton.RealaseEvent -= menuEvent;
        backButton.RealaseEvent -= backEvent;
        EndPopup.nextButton.RealaseEvent -= nextEvent;
        EndPopup.songListButton.RealaseEvent -= songListEvent;
        EndPopup.repeatButton.RealaseEvent -= repeatEvent;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseEvent;
    }

    /// <summary>
    /// A playing song is paused first. In single play, FreeStyle toggles the settings camera, and
    /// other modes toggle the left menu, lowering the mini keyboard when the menu opens. In
    /// multiplayer, presses alternate: the first shows the play sprite and calls PauseSong, the
    /// next shows the pause sprite and calls StopSong.
    /// </summary>
    private void menuEvent(object sender, EventArgs e)
    {
        if (Player.IsPlaying)
        {
            Player.Pause();
            gameController.PauseSong();
        }

        if(!GameManager.Instance.IsMultiplayer)
        {
            if (GameController.GMode == GameController.GameMode.FreeStyle)
            {
                // This fetches the camera controller directly instead of through the cached
                // cameraController property.
                UnityEngine.Camera.main.GetComponent<CameraController>().ToggleSettings();
            }
            else
            {
                if (leftMenuController.IsOpen)
                {
                    leftMenuController.Close();
                }
                else
                {
                    leftMenuController.Open();
                    if (miniKeyboardController.OnTop)
                    {
                        miniKeyboardController.MoveToDefaultPosition();
                    }
                }
            }
        }
        else
        {
            if (multiplayerPause)
            {
                menuButtonSpriteRenderer.sprite = playSprite;
                menuButton.Image = playSprite;
                multiplayerPause = false;
                gameController.PauseSong();
            }
            else
            {
                menuButtonSpriteRenderer.sprite = pauseSprite;
                menuButton.Image = pauseSprite;
                multiplayerPause = true;
                gameController.StopSong();
            }
        }
    }

    private void backEvent(object sender, EventArgs e)
    {
        backAction();
    }

    /// <summary>
    /// The next song comes from SongsManager relative to the current one, and is loaded only after
    /// the old one is saved and reset.
    /// </summary>
    private void nextEvent(object sender, EventArgs e)
    {
        SaveScore();
        ResetAndStop();
        Player.LoadSong(new Torvotor.Midi.Song(GameManager.Instance.SongsManager.TakeNextSong(Player.Song)));
        gameController.StartSong();
    }

    /// <summary>
    /// The steps run in this order: save, reset, PlayMusic (which restarts timeCounter and raises
    /// the mini keyboard), stop the player, then start the song through the game controller.
    /// </summary>
    private void repeatEvent(object sender, EventArgs e)
    {
        SaveScore();
        ResetAndStop();
        PlayMusic();
        Player.Stop();
        gameController.StartSong();
    }

    /// <summary>
    /// Unlike backAction, this opens the song list in every mode, FreeStyle included.
    /// </summary>
    private void songListEvent(object sender, EventArgs e)
    {
        SaveScore();
        ResetAndStop();
        FindObjectOfType<SongNameGS>().Hide();
        FindObjectOfType<ScoresController>().Hide();
        if (cameraController.IsFocusOnSidePannels)
        {
            cameraController.HidePanel();
        }
        if (leftMenuController.IsOpen)
        {
            leftMenuController.Close();
        }
        if (miniKeyboardController.OnTop)
        {
            miniKeyboardController.MoveToDefaultPosition();
        }

        chooseMain.SetActive(true);
        ChooseSong.SetActive(true);
        ChooseMode.SetActive(false);
    }

    /// <summary>
    /// This updates the song time display every frame while TimeProgress is below _songTime and the
    /// player is not paused. With _songTime 180 it ends once progress reaches 180, and it ends at
    /// once if the player is already paused.
    /// </summary>
    public System.Collections.IEnumerator timeCounter()
    {
        while (gameController.TimeProgress < _songTime && !Player.IsPaused)
        {
            SongTime.SetTime(gameController.TimeProgress);
            yield return new WaitForEndOfFrame();
        }
    }




}
