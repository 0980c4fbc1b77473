/*
 * Opens the more-apps scene with no network and checks that a preloader shows while loading and
 * then hides. Once it hides, the four default apps are listed. A pan moves the carousel, a tap
 * opens an app's store link, and Escape returns to the main menu.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Piano.Tests
{
    public class MoreAppsTests
    {
        // The app nearest the middle of the carousel.
        static string Centred()
        {
            // The item with the smallest absolute x is the one closest to the middle.
            return GameObject.Find("AppsList/Items").transform.Cast<Transform>()
                .OrderBy(t => Mathf.Abs(t.position.x)).First().GetComponent<MoreAppsItem>().SimpleAppInfo.Name;
        }

        [Fact]
        public void MoreAppsListsTheDefaultAppsOffLineOpensATappedOneAndGoesBackToTheMenu()
        {
            Game game = GameStartTests.NewGame();
            game.Start();
            LoadingSceneController.LoadScene("MoreAppsScene"); // what the main menu's More apps button does
            game.Frames(2f);
            Assert.Equal("MoreAppsScene", game.Scene);
            game.Run("wait 1");
            Assert.True(GameObject.Find("Preloader").activeSelf);

            game.Run("wait 3");
            Assert.False(Engine.FindPath("Preloader", false).activeSelf);
            Assert.Equal(new[] { "Real Guitar", "Drums Master", "Kids Xylophone", "Metronome Pro" },
                Object.FindObjectsOfType<MoreAppsItem>().Select(i => i.SimpleAppInfo.Name));
            // A pan of -6 brings the last default app to the centre.
            game.Run("pan AppsList -6 0");
            Assert.Equal("Metronome Pro", Centred());

            // GameObject.Find returns the first App(Clone), whose store link is the first app's.
            game.Run("tap AppsList/Items/App(Clone)");
            Assert.Contains("[url] market://details?id=pl.torvotor.realguitar", game.Lines);
            game.Run("key Escape");
            game.Frames(2f);
            Assert.Equal("MainMenuScene", game.Scene);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
