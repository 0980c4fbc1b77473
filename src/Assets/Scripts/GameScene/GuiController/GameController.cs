/*
 * Runs one played song from start to end. StartSong resets the combo and score, starts the MIDI
 * player and launches a per-frame coroutine that mirrors the player's time on the progress bar and
 * calls EndGame once the song's length is reached. While the song plays, AddPoints and
 * RemovePoints act only in career mode and keep a streak of clean hits whose length picks a score
 * multiplier and shows the combo. EndGame then branches on multiplayer and on the static mode set
 * by the mode chooser: career stores a result, rank points and analytics, learn hands over to the
 * GUI, and multiplayer tallies wins or losses. Scene components are found on first use and cached
 * in private fields.
 */
using Torvotor.GUI;
using Torvotor.Games;
using System;
using UnityEngine;
using Torvotor.Midi;
using System.Collections;
using Midi.Helpers;
using UnityEngine.UI;
using System.Collections.Generic;
public class GameController : MonoBehaviour
{

    #region Fields
    /// <summary>
    /// Set before the song starts; only Career adds or removes points and records a result, while
    /// Learn ends through the GUI controller.
    /// </summary>
    public enum GameMode
    {
        Learn,
        FreeStyle,
        Career
    }

    /// <summary>
    /// Each value is the number of points one clean hit earns at that streak level, so the numbers
    /// work as multipliers (1, 2, 3, 5).
    /// </summary>
    public enum Combo {
        None = 1,
        First = 2,
        Second = 3,
        Third = 5
    }
    /// <summary>
    /// Upper bounds of the streak length for each level: counts 0–3 give None, 4–6 First, 7–10
    /// Second, and 11 and above Third; calculateMaxScore uses the same bounds.
    /// </summary>
    private const float firstCombo = 3, secondCombo = 6, thirdCombo = 10;
    Combo currentCombo = Combo.None;
    private EndSongPopup endPopup;
    private ReverseBarScript progressBar;
    private GameSceneGUIController guiController;
    private ScoresController scoresController;
    private Torvotor.Midi.MidiPlayer player;
    private MetronomeGUIController metronomeGuiController;
    private GameAds _gameAds;
    private SongNameGS songName;
    private ListsController listController;
    private bool songOnPause = false;
    /// <summary>
    /// Song length in seconds, filled by progressBarAction from the song's time string;
    /// TimeProgress divides by it.
    /// </summary>
    private float noteTime;
    private float timeProgress;
    private static GameMode gMode;
    private ComboController combo;

    /// <summary>
    /// Best reachable score for the song, set through EventsCount and stored in the career Result.
    /// </summary>
    private int maxResults;
    #endregion

    #region Private Propeties
    private EndSongPopup EndPopup
    {
        get
        {
            if (endPopup == null)
            {
                endPopup = GameObject.Find("UI").transform.FindChild("EndSongPopup").GetComponent<EndSongPopup>();
            }
            return endPopup;
        }
    }

    /// <summary>
    /// Like the lookups that follow, this finds the component on first use and caches it; it
    /// searches again only while the field is still null.
    /// </summary>
    private ReverseBarScript ProgressBar
    {
        get
        {
            if (progressBar == null)
            {
                progressBar = FindObjectOfType<ReverseBarScript>();
            }
            return progressBar;
        }
    }

    /// <summary>
    /// Not cached: the UI hierarchy is searched again each time this is read.
    /// </summary>
    private MultiplayerFullScreenPopup mpPopup
    {
        get
        {
            return GameObject.Find("UI").transform.FindChild("EndMultiplayerPopup").GetComponent<MultiplayerFullScreenPopup>();
        }
    }

    private GameSceneGUIController GuiController
    {
        get
        {
            if (guiController == null)
            {
                guiController = FindObjectOfType<GameSceneGUIController>();
            }
            return guiController;
        }
    }

    private ScoresController ScoresController
    {
        get
        {
            if (scoresController == null)
            {
                scoresController = FindObjectOfType<ScoresController>();
            }
            return scoresController;
        }
    }

    private Torvotor.Midi.MidiPlayer Player
    {
        get
        {
            if (player == null)
            {
                player = FindObjectOfType<Torvotor.Midi.MidiPlayer>();
            }
            return player;
        }
    }

    private MetronomeGUIController MetrnomeGuiCOntroller
    {
        get
        {
            if (metronomeGuiController == null)
            {
                metronomeGuiController = FindObjectOfType<MetronomeGUIController>();
            }
            return metronomeGuiController;
        }
    }

    private GameAds gameAds
    {
        get
        {
            if (_gameAds == null)
            {
                _gameAds = FindObjectOfType<GameAds>();
            }
            return _gameAds;
        }
    }

    private SongNameGS SongName
    {
        get
        {
            if (songName == null)
            {
                songName = FindObjectOfType<SongNameGS>();
            }
            return songName;
        }
    }

    private ListsController ListController
    {
        get
        {
            if (listController == null)
            {
                listController = FindObjectOfType<ListsController>();
            }
            return listController;
        }
    }

    /// <summary>
    /// Read through the GameManager singleton on each access rather than cached.
    /// </summary>
    private SongsManager SongManager
    {
        get
        {
            return GameManager.Instance.SongsManager;
        }
    }
    #endregion

    #region Public Propeties

    private int cleanTimingCount;
    /// <summary>
    /// Setting the streak recomputes the combo level from the thresholds, and the combo is shown
    /// only when the level changes to something above None, so a reset to 0 shows nothing. Example:
    /// going from 6 to 7 moves First to Second and shows Second, while going from 7 to 8 shows
    /// nothing.
    /// </summary>
    public int CleanTimingCount
    {
        get
        {
            return cleanTimingCount;
        }
        set
        {
            Combo previousCombo = currentCombo;
            cleanTimingCount = value;
            if (cleanTimingCount <= firstCombo)
            {
                currentCombo = Combo.None;
            }
            else
            if (cleanTimingCount <= secondCombo)
            {
                currentCombo = Combo.First;
            }
            else
            if (cleanTimingCount <= thirdCombo)
            {
                currentCombo = Combo.Second;
            }
            else
            {
                currentCombo = Combo.Third;
            }
            if (currentCombo != Combo.None && currentCombo != previousCombo) {
                showCombo(currentCombo);
            }
        }
    }
      
    /// <summary>
    /// Moves the progress bar to a percentage of the song length, e.g. 30 s into a 120 s song gives
    /// 25; the bar is left alone while the player has no song.
    /// </summary>
    public float TimeProgress
    {
        get
        {
            return timeProgress;
        }
        set
        {
            timeProgress = value;
            if (Player.Song != null)
                ProgressBar.CurrentValue = 100f * timeProgress / noteTime;
        }
    }

    /// <summary>
    /// Write-only: takes the number of scored events in the song and turns it into maxResults.
    /// </summary>
    public int EventsCount
    {
        set
        {
            calculateMaxScore(value);
        }
    }
    #endregion

    private void Awake()
    {
        // Found once in Awake, unlike the other controllers which are looked up lazily; showCombo
        // depends on it.
        combo = FindObjectOfType<ComboController>();
    }

    /// <summary>
    /// Static, so one mode is shared by every instance and is read here after the loading popup
    /// sets it.
    /// </summary>
    public static GameMode GMode
    {
        get
        {
            return gMode;
        }

        set
        {
            gMode = value;
        }
    }

    /// <summary>
    /// Ends the game.
    /// </summary>
    public void EndGame()
    {
        // Does nothing when no GameManager instance exists.
        if (GameManager.Instance)
        {
            if (!GameManager.Instance.IsMultiplayer)
            {
                if (MetrnomeGuiCOntroller != null)
                {
                    MetrnomeGuiCOntroller.StopMusic();
                }
                if (GMode == GameMode.Career)
                {
                    SongManager.SetSongAsPlayed(player.Song);
                    // Records the song length in whole seconds, the score, and maxResults as the
                    // best possible score.
                    Result result = new Result(player.Song.Helper.SongName, (int)player.TotalTime, ScoresController.MyScore, maxResults);
                    result.Correctness = (int)ScoresController.Correctness;
                    Analytics.TypeOfEvent typeOfEvent = Analytics.TypeOfEvent.LessonCompleted;
                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add("Name", player.Song.Helper.SongName);
                    parameters.Add("Points", ScoresController.MyScore);
                    Analytics.SendEvent(typeOfEvent, parameters);

                    GameManager.Instance.Result = result;
                    // Rank points accumulate across songs; the new total, not this song's score,
                    // is sent to the leaderboard.
                    GameManager.Instance.GameState.RankPoints += ScoresController.MyScore;
                    // Stops a coroutine that the GUI controller runs under this name.
                    GuiController.StopCoroutine("timeCounter");
                    GamePlatform.Instance.SendScores(GameManager.Instance.GameState.RankPoints, "YOUR_LEADERBOARD_ID");
                    gameAds.SetScore(ScoresController.MyScore);

                }
                else if (GMode == GameMode.Learn)
                {
                    GuiController.EndLearningSong();
                }
            }
            else
            {
                mpPopup.Result = ScoresController.MultiplayerResults;
                MultiplayerResult mpResult = mpPopup.Result;
                // A draw changes neither counter; the counts are saved before the popup is shown.
                if (mpResult.MyScore > mpResult.OpponentScore) GameManager.Instance.GameState.WonGames++;
                else if (mpResult.MyScore < mpResult.OpponentScore) GameManager.Instance.GameState.LostGames++;
                GameManager.Instance.GameState.Save();
                mpPopup.Show();
            }
        }
    }
    /// <summary>
    /// Starts the song.
    /// </summary>
    public void StartSong()
    {
        currentCombo = Combo.None;
        cleanTimingCount = 0;
        // Goes through the Player property, which fills the player field that player.Play() reads
        // below, so on the first song this line has to come before that call.
        TimeProgress = 0;
        GuiController.PlayMusic();
        ScoresController.reset();

        player.Play();
        // Stopping by name first keeps only one progress coroutine running if StartSong is called
        // while one is active.
        StopCoroutine("progressBarAction");
        StartCoroutine("progressBarAction");
    }

    IEnumerator endSong()
    {
        yield return new WaitForSeconds(3);
        EndGame();
    }

    /// <summary>
    /// Resumes the song.
    /// </summary>
    public void ResumeSong()
    {
        // Restarts progress polling, which also re-reads the song length.
        player.Resume();
        GuiController.PlayMusic();
        StartCoroutine("progressBarAction");
    }

    /// <summary>
    /// Pauses the song.
    /// </summary>
    public void PauseSong()
    {
        // Only stops the progress coroutine, so it cannot call EndGame while the song is paused.
        StopCoroutine("progressBarAction");
    }

    /// <summary>
    /// Stops the song.
    /// </summary>
    public void StopSong()
    {
        // The bar is reset and the progress coroutine is stopped so that it does not go on to call
        // EndGame.
        TimeProgress = 0;
        player.Stop();
        ScoresController.Hide();
        SongName.Hide();
        StopCoroutine("progressBarAction");
    }

    /// <summary>
    /// Adds the points.
    /// </summary>
    public void AddPoints()
    {
        // The score uses the combo level from before this hit is counted: at streak 3 the hit
        // earns 1 and raises the streak to 4 (First), so the next hit earns 2.
        if (GMode == GameMode.Career)
        {
            Correctness(1);
            ScoresController.MyScore += 1 * (int)currentCombo;
            CleanTimingCount++;
        }
    }

    /// <summary>
    /// Removes the points.
    /// </summary>
    public void RemovePoints()
    {
        // A miss resets the streak to 0, which drops the combo to None, and costs one point.
        if (GMode == GameMode.Career)
        {
            CleanTimingCount = 0;
            ScoresController.MyScore--;
            Correctness(0);
        }
    }

    public void Correctness(int correct)
    {
        ScoresController.Correctness = correct;
    }

    /// <summary>
    /// Assumes every event is hit in one unbroken streak and adds what AddPoints would give for the
    /// i-th hit. Example with 12 events: four hits at 1, three at 2, four at 3 and one at 5 give
    /// 27. Zero or negative counts give 0.
    /// </summary>
    void calculateMaxScore(int eventsCount) {
        int result = 0;
        for (int i = 0; i < eventsCount; i++) {
            if (i <= firstCombo)
            {
                result += 1;
            }
            else
            if (i <= secondCombo)
            {
                result += 2;
            }
            else
            if (i <= thirdCombo)
            {
                result += 3;
            }
            else
            {
                result += 5;
            }
        }
        maxResults = result;
    }


    private void showCombo(Combo combo) {
        this.combo.showCombo(combo);
    }

    private IEnumerator progressBarAction()
    {
        // The song length comes from the helper's time string, converted to seconds.
        noteTime = TimeStringToTimeInSecondsConverter.Convert(player.Song.Helper.Time);
        if (player.Song != null)
        {
            // Each frame copies the player's time into TimeProgress to move the bar; when the time
            // comes within 0.01 s of the song length the loop exits and EndGame runs. Stopping
            // this coroutine by name (pause, stop, restart) is the only thing that prevents that
            // call.
            while (player.currentTime < noteTime-0.01f)
            {
                TimeProgress = player.currentTime;
                yield return new WaitForEndOfFrame();
            }
            EndGame();
        }
    }
}
