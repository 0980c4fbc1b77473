/*
 * Checks that the settings screen saves changes at once and restores them after a restart, and
 * that rank and game state persist. Each test works in a fresh random temp folder from `NewDir`.
 * Building a new `Game` on the same folder acts as the restart. `OpenSettings` loads the settings
 * scene through the loading controller and waits two frames before the rows are used.
 */
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Piano.Tests
{
    public class SettingsTests
    {
        const string Rows = "UI/SettingsList/Rows/";

        /// <summary>
        /// Two frames after `LoadScene` give the scene time to build its rows before any path
        /// lookup.
        /// </summary>
        internal static Game OpenSettings(string dir)
        {
            Game game = new Game(dir);
            game.Start();
            LoadingSceneController.LoadScene("SettingsScene");
            game.Frames(2);
            return game;
        }

        /// <summary>
        /// A random folder name keeps saved settings and state from leaking between tests;
        /// `ScoresTests` and others reuse it through `GameStartTests`.
        /// </summary>
        internal static string NewDir() { return Path.Combine(Path.GetTempPath(), "piano-tests", Path.GetRandomFileName()); }

        static string Text(string path) { return Engine.FindPath(path, false).GetComponent<Text>().text; }

        [Fact]
        public void ChangedSettingsAreSavedAtOnceComeBackAfterARestartAndBackReturns()
        {
            string dir = NewDir();
            Game game = OpenSettings(dir);
            game.Run("slide " + Rows + "GlobalVolume/Scrollbar 0.5");
            // Three presses of plus should leave the key count at 16, which is checked after the
            // restart.
            for (int i = 0; i < 3; i++) game.Run("tap " + Rows + "NumberOfKeys/CounterCanvas/PlusButton");
            game.Run("tap " + Rows + "AutoResize/CanvasCheckBox/Button");
            game.Run("tap " + Rows + "OctavesName/CanvasCheckBox/Button");
            game.Run("tap " + Rows + "OctavesName/ComboBox/Current");
            game.Run("tap " + Rows + "OctavesName/ComboBox/Item_1");
            // Music is toggled three times, an odd count, so it ends off while having started and
            // stopped the background audio once, as the two audio log checks confirm.
            game.Run("tap " + Rows + "MusicSettings/CanvasCheckBox/Button");
            game.Run("tap " + Rows + "MusicSettings/CanvasCheckBox/Button");
            game.Run("tap " + Rows + "MusicSettings/CanvasCheckBox/Button");
            game.Run("tap " + Rows + "SettingsMetronome/CanvasCheckBox/Button");
            Assert.Contains(game.Lines, l => l.StartsWith("[audio] BackgroundAudioSource Background at"));
            Assert.Contains(game.Lines, l => l.StartsWith("[audio] BackgroundAudioSource Background stop at"));
            // The buttons source plays at 0.15 of the global volume: 0.5 × 0.15 = 0.075, compared
            // to three decimals.
            Assert.Equal(0.5f * 0.15f, GameManager.Instance.Audio.GetAudioSource(Torvotor.Audio.AudioSourceNames.ButtonsAudioSource).volume, 3);
            // The sign-in button is clicked through its `onClick` event, and one frame is run
            // before its label is read.
            Engine.FindPath(Rows + "GPGButton/Button", false).GetComponent<Button>().onClick.Invoke();
            game.Frames(1);
            Assert.Equal("Sign out", Text(Rows + "GPGButton/Button/Text"));
            game.Run("key Escape");
            Assert.Equal("MainMenuScene", game.Scene);
            Assert.Empty(Engine.Exceptions);

            // Opening the same folder again is the restart; every value below must come from the
            // saved settings, not from the previous game.
            game = OpenSettings(dir);
            global::Settings s = GameManager.Instance.GameSettings;
            Assert.Equal((0.5f, 0.075f), (GameManager.Instance.Audio.GetAudioSource(Torvotor.Audio.AudioSourceNames.BackgroundAudioSource).volume, GameManager.Instance.Audio.GetAudioSource(Torvotor.Audio.AudioSourceNames.ButtonsAudioSource).volume));
            Assert.Equal(new object[] { 0.5f, 16, true, true, global::Settings.OctavesNames.Do_Re, false, false },
                new object[] { s.GlobalVolume, s.keysLenghtOnScreen, s.IsAutoKeyboardResize, s.IsShowedOctaves, s.CurrentOctavesName, s.IsMusicOn, s.IsMetronomeOn });
            Assert.Equal("16", Text(Rows + "NumberOfKeys/CounterCanvas/Text"));
            Assert.Equal("Do, Re, ...", Text(Rows + "OctavesName/ComboBox/Current/Text"));
            // With the metronome switched off, its settings control has nothing to press, and the
            // host logs that instead of a tap.
            game.Run("tap " + Rows + "SettingsMetronome/MetronomeSettings");
            Assert.Contains("[host] nothing to press at " + Rows + "SettingsMetronome/MetronomeSettings", game.Lines);
            game.Run("tap UI/BackButton");
            Assert.Equal("MainMenuScene", game.Scene);
        }

        [Fact]
        public void TheRankFollowsRankPointsAndTheGameStateSurvivesARestart()
        {
            string dir = NewDir();
            // Only the constructor is run, without `Start`, yet `GameManager.Instance.GameState`
            // is already usable.
            new Game(dir);
            GameState state = GameManager.Instance.GameState;
            // Pairs sit on both sides of each threshold: 999 is still NEMO and 1000 is AMATEUR;
            // 2999 is AMATEUR and 3000 is ADVANCE_AMATEUR.
            foreach (var (points, rank) in new[] { (0, GameState.Ranks.NEMO), (999, GameState.Ranks.NEMO), (1000, GameState.Ranks.AMATEUR),
                (2999, GameState.Ranks.AMATEUR), (3000, GameState.Ranks.ADVANCE_AMATEUR), (45000, GameState.Ranks.NEW_GENIUS), (99999, GameState.Ranks.NEW_GENIUS) })
            {
                state.RankPoints = points;
                Assert.Equal(rank, state.CurrentRank);
            }
            state.RankPoints = 3500;
            state.NotesPoints = 70;
            // Without this save, the second `Game` on the same folder would not see 3500 and 70.
            state.Save();

            new Game(dir);
            Assert.Equal((3500, 70, GameState.Ranks.ADVANCE_AMATEUR), (GameManager.Instance.GameState.RankPoints, GameManager.Instance.GameState.NotesPoints, GameManager.Instance.GameState.CurrentRank));
        }
    }
}
