/*
 * Starts a game in a fresh data directory and checks that start-up reaches the main menu through
 * the loading scene. It checks this against the log lines the host records. Every test in the
 * assembly runs in sequence because Engine and the Instance singletons are static, so tests
 * running side by side would share them.
 */
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Piano.Tests
{
    public class GameStartTests
    {
        internal static Game NewGame()
        {
            string dir = Path.Combine(Path.GetTempPath(), "piano-tests", Path.GetRandomFileName());
            return new Game(dir);
        }

        [Fact]
        public void TheGameStartsThroughLoadingSceneIntoTheMainMenu()
        {
            Game game = NewGame();
            game.Start();

            Assert.Equal("MainMenuScene", game.Scene);
            int loading = game.Lines.IndexOf("[scene] LoadingScene");
            int progress = game.Lines.IndexOf("[text] Canvas/Progress: 100 %");
            int menu = game.Lines.IndexOf("[scene] MainMenuScene");
            // IndexOf gives -1 for a missing line, so requiring loading >= 0 and a strict order
            // also proves that all three lines exist.
            Assert.True(loading >= 0 && loading < progress && progress < menu, string.Join("\n", game.Lines));
            Assert.Contains("[analytics] LOADING {CurrentScene: SplashScreenScene, NextScene: MainMenuScene}", game.Lines);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
