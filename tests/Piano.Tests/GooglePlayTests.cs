/*
 * Drives the platform layer through the demo scene's controller and checks its log output, then
 * checks how leaderboard and achievement JSON is decoded. It also checks sign-in and sign-out, and
 * that best scores and achievement steps survive a restart. "call" runs a component method and
 * "peer" feeds a message in as if the opponent had sent it. Lines tagged "[peer<-]" are the
 * messages this side sent. Game.Frames advances time so that queued platform callbacks run before
 * each assertion.
 */
using System.Collections.Generic;
using Host;
using Torvotor.Games;
using UnityEngine;
using Xunit;

namespace Piano.Tests
{
    public class GooglePlayTests
    {
        [Fact]
        public void TheDemoSceneSignsInReportsAScoreAndTalksToTheOpponent()
        {
            Game game = GameStartTests.NewGame();
            game.Start();
            game.Run("scene GooglePlayDemoScene");
            game.Run("call Canvas AndroidController.Login");
            game.Run("call Canvas AndroidController.reportScore");
            game.Run("call Canvas AndroidController.LoadLeaderboard");
            game.Run("call Canvas AndroidController.FindMatch");
            game.Run("call Canvas AndroidController.sendMessage");
            // The injected ready signal must come back as the text of the Message label, as the
            // later assertion shows.
            game.Run("peer {\"signalType\":\"ready\",\"action\":\"ready\"}");

            string all = string.Join("\n", game.Lines);
            Assert.Contains("Platform ready:True", game.Lines);
            Assert.Contains("name: Player\nid: g0001\nrank: 1\npoints: 500", all);
            Assert.Contains("\nrange: 100\n", all);
            Assert.Contains("[text] Message: HOST", game.Lines);
            Assert.Contains("[peer<-] WIADOMOSC OBY DOSZLA", game.Lines);
            Assert.Contains("[text] Message: {\"signalType\":\"ready\",\"action\":\"ready\"}", game.Lines);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void LeaderboardAndAchievementJsonAreDecoded()
        {
            var board = new GPLeaderboard("lb");
            // The rank arrives as an ordinal string such as "12th" and is read as 12. The value
            // may be a JSON number (1500) or a string ("900"); both decode, which is why Points on
            // the second row is 900.
            board.DecodeLeaderboard("[{\"rank\":\"12th\",\"name\":\"Ann\",\"id\":\"a\",\"value\":1500,\"formatedValue\":\"1,500\"}," +
                "{\"rank\":\"13th\",\"name\":\"Bob\",\"id\":\"b\",\"value\":\"900\",\"formatedValue\":\"900\",\"iconURL\":\"file:///b.png\"}]");
            Assert.Equal(new[] { 12, 13 }, board.Rank.ConvertAll(u => u.Score.Rank));
            Assert.Equal(900f, board.Rank[1].Score.Points);
            // The first entry has no iconURL, so its IconPath stays null.
            Assert.Null(board.Rank[0].IconPath);

            Dictionary<string, GPAchievement> achievements = GPAchievement.DecodeAchievements(
                "[{\"id\":\"x\",\"state\":\"1\",\"type\":\"1\",\"totalSteps\":\"4\",\"currentSteps\":\"1\"},{\"id\":\"y\",\"state\":\"0\",\"type\":\"0\"}]");
            // Worked example: 1 of 4 total steps gives 1 / 4 * 100 = 25 percent, and state "1"
            // maps to STATE_REVEALED.
            Assert.Equal(25f, achievements["x"].PercentComplete);
            Assert.Equal(GPAchievement.Achievement_state.STATE_REVEALED, achievements["x"].State);
            // An entry with type "0" and no step fields reports 100 percent.
            Assert.Equal(100f, achievements["y"].PercentComplete);
        }

        [Fact]
        public void SignOutEndsTheSessionAndTheNextConnectSignsInAgain()
        {
            Game game = GameStartTests.NewGame();
            game.Start();
            var codes = new List<int>();
            GamePlatform.Instance.OnGotResultError = codes.Add;
            // With SignInDialog at 0, the first Connect fails and reports result code 0 through
            // OnGotResultError. The second Connect succeeds without the field being reset.
            GooglePlay.MainActivity.SignInDialog = 0;
            GamePlatform.Instance.Connect();
            game.Frames(0.1f);
            Assert.False(GamePlatform.Instance.IsPlayerConnected);
            Assert.Equal(new[] { 0 }, codes);

            GamePlatform.Instance.Connect();
            game.Frames(0.1f);
            Assert.True(GamePlatform.Instance.IsPlayerConnected);
            GamePlatform.Instance.SignOut();
            game.Frames(0.1f);
            Assert.False(GamePlatform.Instance.IsPlayerConnected);
            bool required = false;
            GamePlatform.Instance.OnSignInError = () => required = true;
            // After a sign-out, authenticating does not sign in silently; it raises OnSignInError
            // instead, and only the explicit Connect that follows restores the session.
            GamePlatform.Instance.AuthenticateLocalPlayer(true);
            game.Frames(0.1f);
            Assert.True(required);

            GamePlatform.Instance.Connect();
            game.Frames(0.1f);
            Assert.True(GamePlatform.Instance.IsPlayerConnected);
            Assert.Equal("Player", GamePlatform.Instance.Player.Name);
        }

        [Fact]
        public void BestScoresAndAchievementStepsAreKeptAcrossRestarts()
        {
            Game game = GameStartTests.NewGame();
            game.Start();
            GamePlatform.Instance.Connect();
            GamePlatform.Instance.SendScores(700, "lb");
            // The lower score of 300 must not replace the 700 already sent, so 700 is what comes
            // back after the restart.
            GamePlatform.Instance.SendScores(300, "lb");
            GPAchievement.SaveAchievement(Constants.Achievements.ID_ARTIST_1, 2);
            GPAchievement.SaveAchievement(Constants.Achievements.ID_AMATEUR_1, 3);
            game.Frames(0.1f);

            // Reusing the first game's persistentDataPath starts a new game on the same saved
            // data, which turns the test into a restart.
            game = new Game(Application.persistentDataPath);
            game.Start();
            GamePlatform.Instance.AuthenticateLocalPlayer(true);
            GamePlatform.Instance.LoadLeaderboard("lb", GPLeaderboard.PlayerScope.ALL, GPLeaderboard.TimeScope.ALLTIME, 10);
            GamePlatform.Instance.LoadAchievements();
            game.Frames(0.1f);

            Assert.Equal(700f, GamePlatform.Instance.LocalUserGlobalScore.Points);
            Assert.Equal(1, GamePlatform.Instance.LocalUserGlobalScore.Rank);
            // Two saved steps are enough to unlock ID_ARTIST_1, while ID_AMATEUR_1 keeps its step
            // count of 3.
            Assert.Equal(GPAchievement.Achievement_state.STATE_UNLOCKED, GamePlatform.Instance.Achievements[Constants.Achievements.ID_ARTIST_1].State);
            Assert.Equal(3, GamePlatform.Instance.Achievements[Constants.Achievements.ID_AMATEUR_1].CurrentSteps);
        }
    }
}
