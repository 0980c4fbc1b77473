/*
 * Drives the scores screen through scripted taps, key presses and scene changes on a host `Game`,
 * then checks the logged lines, the scene hierarchy and the platform sign-in state. `OpenScores`
 * starts a game, loads the scores scene and skips its tutorial. Each test then moves through
 * ranking, my results, achievements and rank rows. Sign-in is driven through the `GamePlatform`
 * singleton, and the saved `Result` and `RankPoints` feed what the screens show.
 */
using System.Linq;
using Host;
using Torvotor.Games;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Piano.Tests
{
    public class ScoresTests
    {
        /// <summary>
        /// Shared path prefix of the main menu buttons; the ranking, my-results and achievement
        /// buttons are all found under it.
        /// </summary>
        const string Buttons = "UI/ListObject/MainButtonsObject/MainButtons/";
        const string Ranking = Buttons + "RankingButtonObject/RankingButton";

        /// <summary>
        /// The tutorial overlay is skipped here, so later taps are not blocked by it; its text is
        /// still in `game.Lines` from before the skip.
        /// </summary>
        static Game OpenScores(Game game)
        {
            game.Start();
            game.Run("scene ScoresScene");
            game.Run("tap Tutorial/Tutorial/Skip");
            return game;
        }

        [Fact]
        public void ScoresSignInRankingMyResultsAchievementsAndBack()
        {
            Game game = GameStartTests.NewGame();
            game.Start();
            // The result set on the first game must still be readable after the restart in the
            // same data folder, because my-results later shows its 800 and 1000 as "800 / 1000".
            GameManager.Instance.Result = new Result("Ode to Joy", 40, 800, 1000);
            game = OpenScores(new Game(Application.persistentDataPath));
            Assert.Contains("[text] Tutorial/Tutorial/Pointer/Canvas/Description: See your current rank.", game.Lines);

            // The first ranking tap comes before any sign-in, so it only opens the sign-in popup;
            // confirming and waiting one second connects the player.
            game.Run("tap " + Ranking);
            Assert.Equal("Sign in required", game.Lines.Last());
            game.Run("tap InfoPopup/InfoPopup/OKButton");
            game.Run("wait 1");
            Assert.True(GamePlatform.Instance.IsPlayerConnected);
            game.Run("key Escape");
            // The score is reported from the demo scene's controller, so the ranking opened
            // afterwards has a row for the player.
            game.Run("scene GooglePlayDemoScene");
            game.Run("call Canvas AndroidController.reportScore");
            game.Run("scene ScoresScene");
            game.Run("tap " + Ranking);
            game.Run("wait 1");
            Assert.Contains("[text] UserCanvasRow(Clone)/RankAndName: 1. Player", game.Lines);
            Assert.Contains("[text] UserCanvasRow(Clone)/Points: 500", game.Lines);

            game.Run("key Escape");
            game.Run("tap " + Buttons + "MyResultButtonObject/MyResultButton");
            Assert.Equal("800 / 1000", Engine.FindPath("UI/ListObject/MyResults/FullScreenPopup/List/Rows/MyResultCanvasRow(Clone)/Points", false).GetComponent<Text>().text);
            game.Run("key Escape");
            game.Run("tap " + Buttons + "AchievementButtonObject/AchievementButton");
            game.Run("wait 1");
            game.Run("tap UI/ListObject/Achievements/List/Rows/AchievementCanvasRow(Clone)/Help");
            Assert.Equal("Finish a song on Easy.", game.Lines.Last());
            game.Run("tap InfoPopup/InfoPopup/OKButton");
            game.Run("key Escape");
            // Two Escapes are needed: the first closes the achievements list and the second leaves
            // the scores scene for the main menu.
            game.Run("key Escape");
            Assert.Equal("MainMenuScene", game.Scene);
            Assert.Empty(Engine.Exceptions);
        }

        /// <summary>
        /// Encodes each rank row as current points plus max text, prefixed with "*" when its x
        /// scale is 1, which marks the current rank.
        /// </summary>
        static string RankRows(int rankPoints)
        {
            Game game = GameStartTests.NewGame();
            game.Start();
            GameManager.Instance.GameState.RankPoints = rankPoints;
            game.Run("scene ScoresScene");
            Transform rows = Engine.FindPath("UI/ListObject/Rank/FullScreenPopup/List/Rows", false).transform;
            return string.Join(",", rows.Cast<Transform>().Select(r => (r.localScale.x == 1 ? "*" : "")
                + r.Find("ProgressBar/CurrentPoints").GetComponent<Text>().text + r.Find("ProgressBar/MaxPoints").GetComponent<Text>().text));
        }

        [Fact]
        public void RankRowsShowThePointsReachedInTheCurrentRank()
        {
            // With 3500 points, the 1000 and 2000 rows are full (3000 total), leaving 500 of 3000
            // in the starred third row; later rows show 0.
            Assert.Equal("1000/ 1000,2000/ 2000,*500/ 3000,0/ 4000,0/ 5000,0/ 6000,0/ 7000,0/ 8000,0/ 9000,0/ 10000", RankRows(3500));
            // At the maximum, every row is full and the star moves to the last row.
            Assert.Equal("1000/ 1000,2000/ 2000,3000/ 3000,4000/ 4000,5000/ 5000,6000/ 6000,7000/ 7000,8000/ 8000,9000/ 9000,*10000/ 10000",
                RankRows(Constants.PointsTuUnlockRank.MAX_POINTS));
        }

        [Fact]
        public void AchievementsNeedASignedInPlayerAndTheGpsIconSignsIn()
        {
            Game game = OpenScores(GameStartTests.NewGame());
            game.Run("tap " + Buttons + "AchievementButtonObject/AchievementButton");
            Assert.Equal("Sign in required", game.Lines.Last());
            // Without sign-in, the achievements list stays inactive and only the popup text is
            // logged.
            Assert.False(Engine.FindPath("UI/ListObject/Achievements", false).activeSelf);

            game.Run("tap UI/ListObject/Buttons/GPSIcon");
            Assert.True(GamePlatform.Instance.IsPlayerConnected);
            // After signing in, the icon's collider is turned off, so the icon can't be tapped
            // again.
            Assert.False(Engine.FindPath("UI/ListObject/Buttons/GPSIcon", false).GetComponent<BoxCollider2D>().enabled);
        }
    }
}
