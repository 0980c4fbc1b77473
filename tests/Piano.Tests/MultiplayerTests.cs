/*
 * Plays both sides of a multiplayer room: the test acts as one player and feeds the other player's
 * signals in with "peer". Room() signs in and opens a room as host through quick game, or as guest
 * through an invitation. Duel() then chooses a song, readies the guest and starts play before the
 * final readyToPlay signal. Assertions read the "[peer<-]" lines this side sent, the texts of
 * labels and popups, and the scene loaded.
 */
using Host;
using Torvotor.Games;
using UnityEngine;
using Xunit;

namespace Piano.Tests
{
    public class MultiplayerTests
    {
        const string Rows = "Lobby/Room/ListObject/Background/List/Rows/";
        const string HostButtons = "Lobby/Room/HostPanel/Buttons/";

        static Game Room(bool guest)
        {
            Game game = GameStartTests.NewGame();
            game.Start();
            game.Run("scene MultiplayerScene");
            GamePlatform.Instance.Connect();
            if (guest) game.Run("invitation");
            game.Run(guest ? "tap Lobby/Buttons/InviteFriendsButton" : "tap Lobby/Buttons/QuickGameButton");
            return game;
        }

        /// <summary>
        /// activeInHierarchy is false when the object or any parent is inactive.
        /// </summary>
        static bool Shown(string path) { return Engine.FindPath(path, false).activeInHierarchy; }

        [Fact]
        public void TheMenuOpensTheLobbyWhereASignedInQuickGameOpensTheRoomAsHostAndPlayStartsTheDuel()
        {
            Game game = GameStartTests.NewGame();
            game.Start();
            game.Run("tap TutorialController/Tutorial/Skip");
            game.Run("tap Menu/ArcList/Rows/Multiplayer/Multiplayer");
            Assert.Equal("MultiplayerScene", game.Scene);
            game.Run("tap Lobby/Buttons/QuickGameButton");
            // Without a sign-in, quick game shows "Sign in required", and after OK a second tap
            // opens the room as host.
            Assert.Contains("Sign in required", game.Lines);
            game.Run("tap InfoPopup/InfoPopup/OKButton");
            game.Run("tap Lobby/Buttons/QuickGameButton");

            Assert.Contains("[text] Lobby/Room/Header/Text: HOST", game.Lines);
            Assert.Contains("[text] Lobby/Room/HostPanel/UserPanel/Guest/NameCanvas/UserName: Opponent", game.Lines);
            // The room lists four songs.
            Assert.Equal(4, Engine.FindPath(Rows, false).transform.childCount);
            game.Run("tap " + HostButtons + "PlayButton");
            // Play is refused until a song is chosen, and choosing one sends the song name to the
            // guest.
            Assert.Contains("You have to choose the song", game.Lines);
            game.Run("tap InfoPopup/InfoPopup/OKButton");
            game.Run("tap " + Rows + "Ode to Joy");
            Assert.Contains("[peer<-] {\"signalType\":\"song\",\"action\":\"Ode to Joy\"}", game.Lines);
            game.Run("tap " + HostButtons + "PlayButton");
            // With a song chosen but no ready signal from the guest, play is still refused.
            Assert.Contains("Wait for a player", game.Lines);
            game.Run("tap InfoPopup/InfoPopup/OKButton");
            game.Run("peer {\"signalType\":\"ready\",\"action\":\"ready\"}");
            game.Run("tap " + HostButtons + "PlayButton");

            // Once the guest is ready, play sends the start signal and loads GameScene as a
            // MULTIPLAYER game with the chosen song.
            Assert.Contains("[peer<-] {\"signalType\":\"play\",\"action\":\"start\"}", game.Lines);
            Assert.Contains("[scene] GameScene", game.Lines);
            Assert.Equal(GameManager.TypeOfGame.MULTIPLAYER, GameManager.Instance.Game);
            Assert.Equal("Ode to Joy", GameManager.Instance.ChoosenSong.Helper.SongName);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PlayIsRefusedAgainWhenTheGuestTakesBackReady()
        {
            Game game = Room(false);
            game.Run("tap " + Rows + "Minuet in G");
            game.Run("peer {\"signalType\":\"ready\",\"action\":\"ready\"}");
            game.Run("peer {\"signalType\":\"ready\",\"action\":\"unready\"}");
            game.Run("tap " + HostButtons + "PlayButton");

            // The later unready cancels the ready, so play is refused and no start signal is sent.
            Assert.Contains("Wait for a player", game.Lines);
            Assert.DoesNotContain("[peer<-] {\"signalType\":\"play\",\"action\":\"start\"}", game.Lines);
        }

        [Fact]
        public void TheGuestGetsTheHostsSongByNameAndStartsOnTheHostsSignal()
        {
            Game game = Room(true);
            Assert.Contains("[text] Lobby/Room/Header/Text: GUEST", game.Lines);
            game.Run("peer {\"signalType\":\"song\",\"action\":\"Minuet in G\"}");
            game.Run("tap Lobby/Room/GuestPanel/Buttons/ReadyButton");
            game.Run("tap Lobby/Room/GuestPanel/Buttons/UnreadyButton");
            Assert.Contains("[peer<-] {\"signalType\":\"ready\",\"action\":\"ready\"}", game.Lines);
            Assert.Contains("[peer<-] {\"signalType\":\"ready\",\"action\":\"unready\"}", game.Lines);
            game.Run("peer {\"signalType\":\"play\",\"action\":\"start\"}");

            Assert.Contains("[scene] GameScene", game.Lines);
            // The guest takes the song named in the host's song signal and starts only on the
            // host's start signal.
            Assert.Equal("Minuet in G", GameManager.Instance.ChoosenSong.Helper.SongName);
        }

        [Fact]
        public void LeavingTellsTheOtherSideWhichClosesItsRoom()
        {
            Game game = Room(false);
            game.Run("tap " + HostButtons + "CancelButton");
            // The host's cancel sends host_left and closes its own room.
            Assert.Contains("[peer<-] {\"signalType\":\"leave\",\"action\":\"host_left\"}", game.Lines);
            Assert.False(Shown("Lobby/Room"));

            game = Room(true);
            game.Run("peer {\"signalType\":\"leave\",\"action\":\"host_left\"}");
            game.Run("tap InfoPopup/InfoPopup/OKButton");
            Assert.Contains("Host left the room", game.Lines);
            Assert.False(Shown("Lobby/Room"));
            // A guest receiving host_left gets a popup, and after OK the room closes and the lobby
            // buttons show again.
            Assert.True(Shown("Lobby/Buttons/QuickGameButton"));
        }
            /// <summary>
            /// Takes one side from an open room to a running duel: the host chooses Ode to Joy and
            /// the guest gets Minuet in G. On both sides the last step is the other player's
            /// readyToPlay signal, which starts the countdown.
            /// </summary>
            static Game Duel(bool guest)
        {
            Game game = Room(guest);
            foreach (string c in guest ? new[] { "peer {\"signalType\":\"song\",\"action\":\"Minuet in G\"}", "tap Lobby/Room/GuestPanel/Buttons/ReadyButton", "peer {\"signalType\":\"play\",\"action\":\"start\"}" }
                : new[] { "tap " + Rows + "Ode to Joy", "peer {\"signalType\":\"ready\",\"action\":\"ready\"}", "tap " + HostButtons + "PlayButton" })
                game.Run(c);
            game.Run("peer {\"signalType\":\"ready\",\"action\":\"readyToPlay\"}");
            return game;
        }

        /// <summary>
        /// Own score is 8 in every case, so an opponent score of 7 is a win, 8 a draw and 9 a loss;
        /// won and lost are the totals expected on the scores screen afterwards.
        /// </summary>
        [Theory]
        [InlineData(7, "You win!", "1", "0")]
        [InlineData(8, "Score draw ", "0", "0")]
        [InlineData(9, "You lose ... ", "0", "1")]
        public void TheDuelCountsDownPlaysInCareerRulesSendsTheScoreAndEndsWithTheResultKeptAsWonOrLost(int opponent, string header, string won, string lost)
        {
            Game game = Duel(false);
            Assert.Contains("[text] UI/CountDown/Background/Canvas/Value: 5", game.Lines);
            // The countdown starts at 5 and the wait of 7.95 seconds places the six taps on the
            // opening notes, which yields the score of 8 sent to the opponent.
            game.Run("wait 7.95");
            foreach (string key in new[] { "E5", "E5", "F5", "G5", "G5", "F5" })
                game.Run("tap Keyboard/" + key);
            game.Run("peer {\"signalType\":\"score\",\"action\":\"" + opponent + "\"}");
            Assert.Contains("[peer<-] {\"signalType\":\"score\",\"action\":\"8\"}", game.Lines);
            Assert.Contains("[text] UI/Scores/OpponentScore/Canvas/Points: " + opponent, game.Lines);
            // Twelve more seconds lets the song end so that the end popup appears.
            game.Run("wait 12");

            Assert.True(Shown("UI/EndMultiplayerPopup/FullScreenPopup"));
            string Text(string path) { return GameObject.Find("UI/EndMultiplayerPopup/FullScreenPopup/" + path).GetComponent<UnityEngine.UI.Text>().text; }
            // The header texts are compared exactly, including their trailing spaces.
            Assert.Equal(new[] { header, "8", opponent.ToString() }, new[] { Text("Header/CanvasName/Title"), Text("Canvas/Score"), Text("Canvas/OpponentScore") });
            Assert.Empty(Engine.Exceptions);

            // Restarting on the same data shows the result was stored: 1 and 0 for a win, 0 and 0
            // for a draw, 0 and 1 for a loss.
            game = new Game(Application.persistentDataPath);
            game.Start();
            game.Run("scene ScoresScene");
            Assert.Contains("[text] UI/ListObject/Panel/Panels/MPWon/Number: " + won, game.Lines);
            Assert.Contains("[text] UI/ListObject/Panel/Panels/MPDefeat/Number: " + lost, game.Lines);
        }

        [Fact]
        public void AnOpponentWhoLeavesDuringTheSongEndsTheDuel()
        {
            Game game = Duel(true);
            game.Run("wait 8");
            // "peer left" stands for the opponent's departure mid-song: the popup says so and the
            // player's own score panel is hidden.
            game.Run("peer left");
            Assert.Equal("Opponent left", GameObject.Find("InfoPopup/InfoPopup/Canvas/Info").GetComponent<UnityEngine.UI.Text>().text);
            Assert.False(Shown("UI/Scores/MyScore"));
            game.Run("tap InfoPopup/InfoPopup/OKButton");
            game.Run("wait 2");
            // After OK and two seconds the game returns to MultiplayerScene.
            Assert.Equal("MultiplayerScene", game.Scene);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
