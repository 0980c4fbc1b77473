/*
 * Drives the mode-choice popup on the loading screen. Each of the three mode buttons slides a
 * highlight under the pressed icon, stores the chosen mode in GameController.GMode, saves settings
 * and sets the metronome checkbox state. After a short Invoke delay it then either swaps the mode
 * panel for the song list (career, learn) or hides the popup (free style). Back, from the button
 * or Escape, steps out in order: open tutorial first, then the song list, then to the main menu.
 * Most child lookups are properties that search the hierarchy on every read, and the handlers
 * subscribed in Start are removed when the loading scene closes.
 */
using UnityEngine;
using System.Collections;
using Torvotor;
using Torvotor.GUI;
using Torvotor.Midi;
using Torvotor.Games;
using Piano.Settings;
using TouchScript.Gestures;
using System;

public class ModeChoosePopup : MonoBehaviour
{
    /// <summary>
    /// Holds the running highlight-move coroutine so that a new press can stop it;
    /// SmoothDampObjectToXPosition replaces it with each step it chains.
    /// </summary>
    private IEnumerator lightCorountine;
    private GameObject light
    {
        get
        {
            return transform.FindChild("ModeChoose/Background/light").gameObject;
        }
    }

    private Animation lightAnimation
    {
        get
        {
            return light.GetComponent<Animation>();
        }
    }

    private GUIButton carrerButton
    {
        get
        {
            return transform.FindChild("ModeChoose/CareerIcon").GetComponent<GUIButton>();
        }
    }

    private GUIButton learnButton
    {
        get
        {
            return transform.FindChild("ModeChoose/LearnIcon").GetComponent<GUIButton>();
        }
    }

    private GUIButton freeStyleButton
    {
        get
        {
            return transform.FindChild("ModeChoose/FreeStyleIcon").GetComponent<GUIButton>();
        }
    }

    private GameObject modeChoose
    {
        get
        {
            return transform.FindChild("ModeChoose").gameObject;
        }
    }

    private GameObject songChoose
    {
        get
        {
            return transform.FindChild("SongChoose").gameObject;
        }
    }
    private GUIButton backButton
    {
        get
        {
            return transform.FindChild("BackButton").GetComponent<GUIButton>();
        }
    }

    private ListsController listController
    {
        get
        {
            return FindObjectOfType<ListsController>();
        }
    }

    /// <summary>
    /// Cached after the first lookup, which goes through the settings controller's quick metronome
    /// setting and includes inactive children.
    /// </summary>
    private CanvasGUICheckBox _metronomeSettingsButton;
    private CanvasGUICheckBox metronomeSettingsButton
    {
        get
        {
            if (_metronomeSettingsButton == null)
            {
                _metronomeSettingsButton = FindObjectOfType<SettingsController>().GetComponentInChildren<QuickMetronomeSetting>(true).GetComponentInChildren<CanvasGUICheckBox>(true);
            }
            return _metronomeSettingsButton;
        }
    }

    private GameSceneGUIController gameSceneGUIController
    {
        get
        {
            return FindObjectOfType<GameSceneGUIController>();
        }
    }

    private TutorialController tutorialController
    {
        get
        {
            return FindObjectOfType<TutorialController>();
        }
    }
    
    #region Event Methods

    private void Start()
    {
        carrerButton.RealaseEvent += carrerButton_RealaseEvent;
        learnButton.RealaseEvent += learnButton_RealaseEvent;
        freeStyleButton.RealaseEvent += freeStyleButton_RealaseEvent;
        backButton.RealaseEvent += backButton_RealaseEvent;

        LoadingSceneController.OnCloseSceneEvent += LoadingSceneController_OnCloseSceneEvent;

        // Enlarges the popup by 20% relative to its scale in the scene.
        transform.localScale = transform.localScale * 1.2f;
    }

    void LoadingSceneController_OnCloseSceneEvent()
    {
        carrerButton.RealaseEvent -= carrerButton_RealaseEvent;
        learnButton.RealaseEvent -= learnButton_RealaseEvent;
        freeStyleButton.RealaseEvent -= freeStyleButton_RealaseEvent;
        backButton.RealaseEvent -= backButton_RealaseEvent;
        LoadingSceneController.OnCloseSceneEvent -= LoadingSceneController_OnCloseSceneEvent;
    }

    private void Update()
    {
        // Escape does the same as the back button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            backAction();
        }
    }
    #endregion

    public void Hide()
    {
        gameObject.SetActive(false);
    }
    #region Button Click Event Methods

    private void SetupCareerMode()
    {
        showChooseSongPopup();
    }

    private void SetupLearnMode()
    {
        showChooseSongPopup();
    }

    private void SetupFreePlayMode()
    {
        gameObject.SetActive(false);
    }
    #endregion

    #region LightAnimations
    /// <summary>
    /// Only the x of the target is used; stopping both the Animation and the previous coroutine
    /// keeps a single mover on the light when buttons are pressed quickly.
    /// </summary>
    private void LightAnimation(GameObject gameObject, Vector2 position)
    {
        lightAnimation.Stop();
        if (lightCorountine != null) StopCoroutine(lightCorountine);
        lightCorountine = SmoothDampObjectToXPosition(gameObject, position, 0.1f);
        StartCoroutine(lightCorountine);
    }
    #endregion

    #region private methods
    private void showChooseSongPopup()
    {
        modeChoose.SetActive(false);
        songChoose.SetActive(true);
    }

    /// <summary>
    /// Order matters: an open tutorial is closed first; if the song list is showing, it is swapped
    /// back to the mode panel with the play button disabled; only from the mode panel does back
    /// load the main menu.
    /// </summary>
    private void backAction()
    {
         if (tutorialController.TutorialIsOpen)
         {
             tutorialController.CloseTutorial();
         }
        else if (modeChoose.activeSelf == false)
        {
            listController.DisablePlayButton();
            songChoose.SetActive(false);
            modeChoose.SetActive(true);
            backButton.ResetScale();
        }
        else
        {
            LoadingSceneController.LoadScene("MainMenuScene");
        }
    }

    private void tutorialSongChoose()
    {
        // The flag is cleared and saved before the tutorial starts, so it appears only once for
        // the saved settings.
        if (GameManager.Instance.GameSettings.GSSongChooseTutorial)
        {
            GameManager.Instance.GameSettings.GSSongChooseTutorial = false;
            GameManager.Instance.GameSettings.Save();
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(songChoose.transform.GetChild(1).GetChild(0).GetChild(2).gameObject, "Choose song from the list...",true,false));
            tutorialController.addSingleTutorial(new TutorialController.SingleTutorial(songChoose.transform.GetChild(2).gameObject, "...and click play.", true, false));
            tutorialController.StartTutorial();
        }
    }


    private IEnumerator ShowMetronome()
    {
        yield return new WaitForSeconds(0.4f);
        Metronome.Instance.Start();
    }

    /// <summary>
    /// Kept across steps and calls so SmoothDamp can carry the current speed from one frame to the
    /// next.
    /// </summary>
    private float xVelocity;
    private IEnumerator SmoothDampObjectToXPosition(GameObject gameObject, Vector2 toPosition, float time = 0.1f)
    {
        // Waits a frame, moves one SmoothDamp step toward the target x, and starts a fresh copy of
        // itself until it is within 0.0001 units; y and z are kept.
        yield return 0;
        float targetPositionX = toPosition.x;

        float newPositionX = Mathf.SmoothDamp(gameObject.transform.position.x, targetPositionX, ref xVelocity, time);

        gameObject.transform.position = new Vector3(newPositionX, gameObject.transform.position.y, gameObject.transform.position.z);
        
        float differenceX = gameObject.transform.position.x - targetPositionX;

        if (Mathf.Abs(differenceX) >= 0.0001f)
        {
            // The new step is stored so LightAnimation can stop whichever step is currently
            // pending.
            lightCorountine = SmoothDampObjectToXPosition(gameObject, toPosition, 0.1f);
            StartCoroutine(lightCorountine);
        }
    }
    #endregion

    #region button events
    private void freeStyleButton_RealaseEvent(object sender, EventArgs e)
    {
        ReleaseGesture releaseGestureSender = sender as ReleaseGesture;
        // Invoke finds methods by name, so renaming the Setup methods or tutorialSongChoose breaks
        // these delayed calls.
        Invoke("SetupFreePlayMode", 0.5f);
        LightAnimation(light, releaseGestureSender.gameObject.transform.position);
        GameController.GMode = GameController.GameMode.FreeStyle;
        GameManager.Instance.GameSettings.Save();
        // Free style leaves the metronome setting usable, animates the play button and starts
        // looped playback at once; the popup hides only after the 0.5 s delay.
        metronomeSettingsButton.GetComponentInChildren<GUIButton>().State = GUIButtonState.ENABLED;
        FindObjectOfType<LeftMenuController>().playButton.GetComponent<Animation>().Play();
        gameSceneGUIController.CheckMode();
        FindObjectOfType<Torvotor.Midi.MidiPlayer>().PlayLoop();
    }
    /// <summary>
    /// Opens list of songs.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    private void learnButton_RealaseEvent(object sender, EventArgs e)
    {
        ReleaseGesture releaseGestureSender = sender as ReleaseGesture;
        // The tutorial is scheduled 0.05 s after the switch to the song list, so it runs once that
        // panel is active.
        Invoke("SetupLearnMode", 0.5f);
        Invoke("tutorialSongChoose", 0.55f);
        LightAnimation(light, releaseGestureSender.gameObject.transform.position);
        GameController.GMode = GameController.GameMode.Learn;
        GameManager.Instance.GameSettings.Save();
        // Learn and career both disable and uncheck the metronome setting.
        metronomeSettingsButton.GetComponentInChildren<GUIButton>().State = GUIButtonState.DISABLED;
        metronomeSettingsButton.IsChecked = false;
        gameSceneGUIController.CheckMode();
    }
    /// <summary>
    /// Opens list of songs.
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="e">E.</param>
    private void carrerButton_RealaseEvent(object sender, EventArgs e)
    {
        ReleaseGesture releaseGestureSender = sender as ReleaseGesture;

        Invoke("SetupCareerMode", 0.5f);
        Invoke("tutorialSongChoose", 0.55f);
        LightAnimation(light, releaseGestureSender.gameObject.transform.position);

        // GMode is static, so this choice is what GameController reads when it scores and ends the
        // song.
        GameController.GMode = GameController.GameMode.Career;
        GameManager.Instance.GameSettings.Save();
        metronomeSettingsButton.GetComponentInChildren<GUIButton>().State = GUIButtonState.DISABLED;
        metronomeSettingsButton.IsChecked = false;
        gameSceneGUIController.CheckMode();

    }

    private void backSongButton_RealaseEvent(object sender, EventArgs e)
    {
        backAction();
    }
    private void backButton_RealaseEvent(object sender, EventArgs e)
    {
        backAction();
    }
    #endregion
}
