/*
 * Tests the main menu: its items open their scenes and coming back centres the item that was
 * opened. It also covers the tutorial pointer's rotation, the circular button bar, the rate-us
 * popup schedule, the daily reward and the animated notes counter. Menu() starts a game and skips
 * the tutorial, so most tests begin on the menu. Moving between scenes passes through
 * LoadingScene, which is why the tests advance 1.5 seconds of frames afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Piano.Tests
{
    public class MainMenuTests
    {
        static Game Menu()
        {
            Game game = GameStartTests.NewGame();
            game.Start();
            game.Run("tap TutorialController/Tutorial/Skip");
            return game;
        }

        static bool Centred(string item)
        {
            // The mini icon whose MiniIconController is active marks the centred menu item.
            return Engine.FindPath("Menu/MiniIcons/" + item, false).GetComponent<MiniIconController>().IsActive;
        }

        [Fact]
        public void AMenuItemOpensItsSceneAndComingBackCentresIt()
        {
            Game game = Menu();
            Assert.True(Centred("Game"));

            game.Run("tap Menu/ArcList/Rows/Tracks/Tracks");
            game.Frames(1.5f);
            Assert.Equal("TracksScene", game.Scene);
            Assert.Contains("[scene] LoadingScene", game.Lines);

            LoadingSceneController.BackToPreviousScene();
            game.Frames(1.5f);
            Assert.Equal("MainMenuScene", game.Scene);
            // Coming back from Tracks centres the Tracks icon and no longer the Game icon that was
            // centred at start-up.
            Assert.True(Centred("Tracks") && !Centred("Game"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TheTutorialTurnsItsDescriptionWithAPointerThatPointsDown()
        {
            Game game = GameStartTests.NewGame();
            game.Start();
            Transform description = GameObject.Find("TutorialController/Tutorial/Pointer/Canvas/Description").transform;
            Assert.Equal(DrawPointer.Direction.LEFT_BOTTOM, GameObject.Find("TutorialController/Tutorial/Pointer").GetComponent<DrawPointer>().DrawDirection);
            // A pointer drawn LEFT_BOTTOM turns its description 270 degrees about z. Rotating the
            // up vector (0, 1) by 270 degrees gives (1, 0), which is why up.x is 1.
            Assert.Equal(270f, description.eulerAngles.z, 3);
            Assert.Equal(1f, description.up.x, 3);
        }

        [Fact]
        public void TheButtonBarStaysACircleWhenScrolledPastMoreAppsAndBackAndSizesItsParticles()
        {
            Game game = Menu();
            string[] items = { "Shop", "MoreApps", "Tracks", "Game", "Scores", "Multiplayer", "Settings" };
            // The seven buttons start 7 units apart at x = -21, -14, ... 21, giving a row 42 units
            // wide.
            for (int i = 0; i < items.Length; i++)
                GameObject.Find("Menu/Bar/" + items[i]).transform.localPosition = new Vector3(7 * (i - 3), 0, -10);
            foreach (string dx in new[] { "-5", "-5", "-5", "5", "5", "5" })
            {
                game.Run("pan Menu/Bar " + dx + " 0");
                // Each pan is followed by eight seconds of waiting so that the bar settles before
                // positions are read.
                game.Run("wait 8");
                float[] xs = items.Select(i => GameObject.Find("Menu/Bar/" + i).transform.position.x).OrderBy(x => x).ToArray();
                for (int i = 1; i < xs.Length; i++) Assert.Equal(7f, xs[i] - xs[i - 1], 2);
                // Spacing stays 7 after each pan, so the row still spans 42 units. With xs[0] <=
                // -14 and xs[6] >= 14, the first button must lie between -28 and -14, so the row
                // cannot drift more than 7 units off centre.
                Assert.True(xs[0] <= -14f && xs[6] >= 14f, string.Join(" ", xs));
            }

            Transform button = GameObject.Find("Menu/Bar/Game").transform;
            // The ripple's start size is 3.3 times the button's scale divided by (1 - minScale.x).
            Assert.Equal(3.3f * button.localScale.x / (1f - button.GetComponent<MenuButton>().minScale.x),
                GameObject.Find("Menu/Bar/Game/Particles/Particle/Ripple").GetComponent<ParticleSystem>().startSize, 3);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RateUsShowsAtTheCounts3And7And15ThenLoopsAndDontAskAgainStopsIt()
        {
            Game game = Menu();
            GameState state = GameManager.Instance.GameState;
            state.ShowAds = false;
            // Going to TracksScene first means each later "scene MainMenuScene" is a return to the
            // menu, which is what advances RateUsCounter.
            LoadingSceneController.LoadScene("TracksScene");
            game.Frames(1.5f);
            var shown = new List<int>();
            for (int i = 0; i < 16; i++)
            {
                game.Run("scene MainMenuScene");
                if (UnityEngine.Object.FindObjectOfType<RateUsPopup>().IsActive) shown.Add(state.RateUsCounter);
            }
            // Over 16 returns the popup appears at counts 3, 7 and 15 and then again at 3, so the
            // counter starts over after 15.
            Assert.Equal(new[] { 3, 7, 15, 3 }, shown);

            game.Run("tap Popups/RateUsPopup/RateUsPopup/AgainButton");
            Assert.False(state.RateUs);
            state.RateUsCounter = 6;
            game.Run("scene MainMenuScene");
            // After "don't ask again" clears RateUs the counter still advances from 6 to 7, but
            // the popup stays hidden at 7.
            Assert.Equal(7, state.RateUsCounter);
            Assert.False(UnityEngine.Object.FindObjectOfType<RateUsPopup>().IsActive);
        }

        [Fact]
        public void TheDailyRewardIsGivenOnceADay()
        {
            Game game = Menu();
            game.Run("tap RewardAds/DailyReward");
            game.Run("key Escape");
            game.Frames(0.5f);
            game.Run("tap RewardAds/DailyReward");
            // The second tap on the same day adds nothing: the points stay at the first reward of
            // 50 and the "come back tomorrow" text is shown.
            Assert.Equal(50, GameManager.Instance.GameState.NotesPoints);
            Assert.Contains("You have got your daily reward. Come back tomorrow!", game.Lines);

            game.Run("key Escape");
            game.Frames(0.5f);
            // Moving DailyRewardDay back one day in yyyy-MM-dd form makes the next tap pay another
            // 50, for a total of 100.
            GameManager.Instance.GameState.DailyRewardDay = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            game.Run("tap RewardAds/DailyReward");
            Assert.Equal(100, GameManager.Instance.GameState.NotesPoints);
        }

        [Fact]
        public void TheNotesCounterCountsUpAndDownToItsValue()
        {
            Game game = Menu();
            MyScoreController.NotesPoints = 1234;
            game.Frames(8f);
            // Eight seconds lets the counter finish animating, so the last log line is the label's
            // final value. The same holds when it counts down to 34, and the shown value is then
            // stored in CurrentNotesPointsOnCounter.
            Assert.Equal("[text] MyScore/Canvas/Text: 1234", game.Lines[game.Lines.Count - 1]);

            MyScoreController.NotesPoints = 34;
            game.Frames(8f);
            Assert.Equal("[text] MyScore/Canvas/Text: 34", game.Lines[game.Lines.Count - 1]);
            Assert.Equal(34, GameManager.Instance.GameState.CurrentNotesPointsOnCounter);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
