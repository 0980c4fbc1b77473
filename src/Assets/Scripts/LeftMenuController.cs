/*
 * Drives a slide-out side menu. Open and Close animate the object's position and a child
 * Background's scale with the MoveTo coroutine, and each finished slide may queue a one-time
 * main-game tutorial. Button references are found by child name, and Awake subscribes handlers to
 * their release events; those handlers are removed again when LoadingSceneController raises
 * OnCloseSceneEvent. The handlers pass the work on to GameController, to the main camera's
 * CameraController or to LoadingSceneController. GameController, MidiPlayer and the tutorial and
 * metronome controllers are searched for again on every property read rather than cached.
 */
using UnityEngine;
using System.Collections;
using Torvotor.GUI;
using Torvotor.Midi;
using GameScene.Camera;
using TouchScript.Gestures;

public class LeftMenuController : MonoBehaviour
{
    #region Properties
    public bool IsOpen { get { return isOpen; } }

    public GUIButton playButton
    {
        // Not cached: every read searches for the child named "play" and fetches its GUIButton
        // again.
        get { return transform.Find("play").GetComponent<GUIButton>(); }
    }
    GUIButton _folderButton;
    /// <summary>
    /// Found once by child name and kept in _folderButton; later reads return the stored reference.
    /// The shop, stop, record and settings buttons work the same way.
    /// </summary>
    GUIButton folderButton
    {
        get
        {
            if (_folderButton == null)
            {
                _folderButton = transform.Find("folder").GetComponent<GUIButton>();
            }
            return _folderButton;
        }
    }

    GUIButton _shopButton;
    GUIButton shopButton
    {
        get
        {
            if (_shopButton == null)
            {
                _shopButton = transform.Find("shop").GetComponent<GUIButton>();
            }
            return _shopButton;
        }
    }

    GUIButton _stopButton;
    GUIButton stopButton
    {
        get
        {
            if (_stopButton == null)
            {
                _stopButton = transform.Find("stop").GetComponent<GUIButton>();
            }
            return _stopButton;
        }
    }

    GUIButton _recordButton;
    GUIButton recordButton
    {
        get
        {
            if (_recordButton == null)
            {
                _recordButton = transform.Find("rec").GetComponent<GUIButton>();
            }
            return _recordButton;
        }
    }

    GUIButton _settingsButton;
    GUIButton settingsButton
    {
        get
        {
            if (_settingsButton == null)
            {
                _settingsButton = transform.Find("settings").GetComponent<GUIButton>();
            }
            return _settingsButton;
        }
    }

    /// <summary>
    /// Each read runs FindObjectOfType, a scene-wide search, so callers get whatever instance
    /// exists at that moment.
    /// </summary>
    GameController gameController { get { return FindObjectOfType<GameController>(); } }

    MidiPlayer player { get { return FindObjectOfType<MidiPlayer>(); } }

    MiniKeyboardController keyboardPanel;
    MiniKeyboardController KeyboardPanel
    {
        get
        {
            if (keyboardPanel == null)
            {
                keyboardPanel = FindObjectOfType<MiniKeyboardController>();
            }
            return keyboardPanel;
        }
    }

    Transform background;
    Transform Background
    {
        get
        {
            if (background == null)
            {
                background = transform.FindChild("Background");
            }
            return background;
        }
    }

    TutorialController tutorialController { get { return FindObjectOfType<TutorialController>(); } }
    MetronomeGUIController metronomeGUIController { get { return FindObjectOfType<MetronomeGUIController>(); } }
    #endregion

    #region Window state
    bool isOpen;
    Vector3 defaultBackgroundScale;
    /// <summary>
    /// Absolute background scale used while open. Closing restores the scale recorded in Awake
    /// rather than dividing this back down.
    /// </summary>
    Vector3 maxBackgroundScale = new Vector3(4, 1, 1);
    bool isSettingsPanelActive;
    bool isSongsPanelActive;
    /// <summary>
    /// closePosition is the menu's position in the scene when Awake runs; openPosition keeps the
    /// same y but puts x at 0.
    /// </summary>
    Vector2 closePosition;
    Vector2 openPosition;

    public void Open()
    {
        // Cancels a half-finished slide so two MoveTo runs never compete for the position. The new
        // run starts from wherever the menu is now. This also cancels any other coroutine on this
        // component.
        StopAllCoroutines();
        StartCoroutine(MoveTo(openPosition, maxBackgroundScale, 0.3f));
        // The flag flips at once, before the slide has finished.
        isOpen = true;
    }

    public void Close()
    {
        // The guard keeps a repeated Close from replaying the slide or calling HidePanel again;
        // Open has no such guard.
        if (!IsOpen)
            return;
        StopAllCoroutines();
        StartCoroutine(MoveTo(closePosition, defaultBackgroundScale, 0.3f));
        isOpen = false;
        Camera.main.GetComponent<CameraController>().HidePanel();
    }
    #endregion

    #region Private Methods
    void Awake()
    {
        // Captured before anything moves, so the position set in the scene becomes the closed
        // position.
        closePosition = new Vector2(transform.position.x, transform.position.y);
        defaultBackgroundScale = Background.localScale;
        openPosition = new Vector2(0, transform.position.y);
        // The static event lives beyond this object, so its handler removes itself along with
        // every button handler.
        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;

        folderButton.RealaseEvent += folderEvent;
        stopButton.RealaseEvent += stopEvent;
        // The record button is wired to stopEvent as well, so releasing it stops the song.
        recordButton.RealaseEvent += stopEvent;
        playButton.RealaseEvent += playEvent;
        settingsButton.RealaseEvent += settingsEvent;
        shopButton.RealaseEvent += shopEvent;
    }

    void LoadingSceneController_OnCloseSceneEvent()
    {
        folderButton.RealaseEvent -= folderEvent;
        stopButton.RealaseEvent -= stopEvent;
        playButton.RealaseEvent -= playEvent;
        recordButton.RealaseEvent -= stopEvent;
        settingsButton.RealaseEvent -= settingsEvent;
        shopButton.RealaseEvent -= shopEvent;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    /// <summary>
    /// Moves the folder, play, stop and settings buttons one unit left in local space. The offset
    /// is applied to the current position, so each call moves them again. The shop and record
    /// buttons stay where they are.
    /// </summary>
    void setButtonsPositionInProMode()
    {
        Vector3 newPos = folderButton.transform.localPosition;
        newPos.x -= 1;
        folderButton.transform.localPosition = newPos;

        newPos = playButton.transform.localPosition;
        newPos.x -= 1;
        playButton.transform.localPosition = newPos;

        newPos = stopButton.transform.localPosition;
        newPos.x -= 1;
        stopButton.transform.localPosition = newPos;

        newPos = settingsButton.transform.localPosition;
        newPos.x -= 1;
        settingsButton.transform.localPosition = newPos;
    }

    void tutorialMainGame()
    {
        // The saved flag makes the tutorial run once. It is cleared and saved before the steps are
        // queued, so later slides skip this block.
        if (GameManager.Instance.GameSettings.GSMainGameTutorial)
        {
            GameManager.Instance.GameSettings.GSMainGameTutorial = false;
            GameManager.Instance.GameSettings.Save();
            // Steps are queued in folder, shop, settings, play order and then shown by
            // StartTutorial.
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(_folderButton.gameObject, "Change a song.", true, false));
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(shopButton.gameObject, "Go to the shop and get more songs.", true, false));
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(settingsButton.gameObject, "Settings.", true, false));
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(playButton.gameObject, "Play!", true, false));
            tutorialController.StartTutorial();
        }
    }
    #endregion

    #region GUI Events
    void folderEvent(System.Object sender, System.EventArgs e)
    {
        Camera.main.GetComponent<CameraController>().ToggleSongsList();
    }

    void shopEvent(System.Object sender, System.EventArgs e)
    {
        LoadingSceneController.LoadScene("ShopScene");
    }

    void stopEvent(System.Object sender, System.EventArgs e)
    {
        gameController.StopSong();
    }

    void playEvent(System.Object sender, System.EventArgs e)
    {
        playButton.GetComponent<Animation>().Stop();
        // A playing player leads to ResumeSong; otherwise StartSong is called.
        if (player.IsPlaying)
        {
            gameController.ResumeSong();
        }
        else
        {
            gameController.StartSong();
        }
    }

    void settingsEvent(System.Object sender, System.EventArgs e)
    {
        Camera.main.GetComponent<CameraController>().ToggleSettings();
    }
    #endregion

    #region Courutines
    /// <summary>
    /// Moves position and background scale from their values at the start toward the targets over
    /// time seconds, one step per frame. With time 0.3 and frames of about 0.0167 s there are about
    /// 18 steps, and t runs 0, 0.056, 0.111 and so on. The last step stays below t = 1, so the snap
    /// afterward sets the exact targets. The tutorial check runs after every slide that completes,
    /// whether opening or closing.
    /// </summary>
    IEnumerator MoveTo(Vector2 position, Vector3 backgroundScale, float time)
    {
        float elapsedTime = 0;
        // The position is held as a Vector2, so every position written back has z = 0.
        Vector2 startPosition = transform.position;
        Vector3 startBackgroundScale = Background.localScale;
        while (elapsedTime < time)
        {
            transform.position = Vector2.Lerp(startPosition, position, (elapsedTime / time));
            Background.localScale = Vector3.Lerp(startBackgroundScale, backgroundScale, (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        if (!transform.position.Equals(position))
            transform.position = position;
        if (!Background.localScale.Equals(backgroundScale))
            Background.localScale = backgroundScale;
        tutorialMainGame();
        yield return 0;
    }

    IEnumerator BubbleEffect(GUIButton button, Vector2 endScale, float time)
    {
        float elapsedTime = 0;
        Vector2 startPosition = button.transform.localScale;
        while (elapsedTime < time)
        {
            button.transform.localScale = Vector2.Lerp(startPosition, endScale, (elapsedTime / time));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        yield return 0;
    }
    #endregion
}
