/*
 * Exercises the shop scene: buying song packs with notes, failed and test-paid billing purchases,
 * and the mega pack. `Shop` starts a game, sets both the stored notes and the counter to the given
 * amount, loads the shop and opens the songs list. `Buy` opens a pack's popup and presses its buy
 * button. `Greyed` treats a sprite alpha below 1 as a disabled item.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Piano.Tests
{
	public class ShopTests
	{
		const string Notes = "UI/PortraitLandscapeView/Landscape/ListHorizontalObject/ListButton/pl.torvotor.pianobach.";
		const string Packs = "UI/PortraitLandscapeView/Landscape/SongListHorizontalObject/ListButton/";

		static GameState State { get { return GameManager.Instance.GameState; } }

		static Game Shop(int notes)
		{
			Game game = GameStartTests.NewGame();
			game.Start();
			// Both values are set, so the stored notes and the counter shown on screen start from
			// the same amount.
			State.NotesPoints = State.CurrentNotesPointsOnCounter = notes;
			LoadingSceneController.LoadScene("ShopScene");
			game.Frames(2);
			game.Run("tap UI/SongsList");
			return game;
		}

		static void Buy(Game game, string pack)
		{
			game.Run("tap " + Packs + pack + "/Canvas");
			game.Run("tap UI/SongListFullScreenPopup/FullScreenPopup/BuyButton");
		}

		static bool Greyed(string path) { return Engine.FindPath(path + "/Canvas", false).GetComponent<SpriteRenderer>().color.a < 1; }

		[Fact]
		public void ANotesPackFailsUnpaidAndASongPackIsBoughtWithEnoughNotes()
		{
			Game game = Shop(400);
			// A notes pack goes through billing; unpaid, it fails, and the preloader must be
			// hidden again afterwards.
			game.Run("tap " + Notes + "notes1000/Canvas");
			Assert.Contains("Unibill: purchase of pl.torvotor.pianobach.notes1000 failed: unpaid", game.Lines);
			Assert.False(Engine.FindPath("Preloader(Clone)", false).activeSelf);

			// Pack 2 costs more than 400 notes, so the buy is refused with a message; Escape
			// closes that popup.
			Buy(game, "2");
			Assert.Contains("You have too few musical notes", game.Lines);
			game.Run("key Escape");
			Buy(game, "1");
			game.Frames(6);
			Assert.Contains("Purchased: Folk Songs", game.Lines);
			// Pack 1 takes 400 down to 100, so it costs 300 notes.
			Assert.Equal(100, State.NotesPoints);
			Assert.Equal("[text] MyScore/Canvas/Text: 100", game.Lines.Last(l => l.StartsWith("[text] MyScore")));
			Assert.True(Greyed(Packs + "1"));
			Assert.False(Greyed(Packs + "2"));
			// The pack's three songs are the only paid songs marked purchased afterwards.
			Assert.Equal(new[] { "Jingle Bells", "Mary Had a Little Lamb", "Greensleeves" },
				new SongsManager().Songs.Where(s => s.Price > 0 && s.Purchased).Select(s => s.SongName));

			game.Run("key Escape");
			game.Frames(1);
			Assert.False(Object.FindObjectOfType<SongListFullScreenPopup>().IsActive);
			game.Run("key Escape");
			game.Frames(2);
			Assert.Equal("MainMenuScene", game.Scene);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void TheMegaPackUnlocksEveryPackAndGreysWhenBothPacksAreBought()
		{
			Game game = Shop(700);
			Buy(game, "3");
			Assert.True(new[] { "1", "2", "3" }.All(p => Greyed(Packs + p)));
			// Buying the mega pack marks every song purchased and every pack unavailable, so all
			// three show greyed.
			Assert.True(new SongsManager().Songs.All(s => s.Purchased));
			Assert.All(new SongsPacksManager().songsPack, p => Assert.False(p.avaible));

			// The 800 notes buy pack 1 for 300 and pack 2 for the remaining 500, ending at 0. The
			// mega pack greys only once both are owned.
			game = Shop(800);
			Buy(game, "1");
			game.Run("key Escape");
			Assert.False(Greyed(Packs + "3"));
			Buy(game, "2");
			Assert.True(Greyed(Packs + "3"));
			Assert.False(new SongsPacksManager().songsPack.Last().avaible);
			Assert.Equal(0, State.NotesPoints);
		}

		[Fact]
		public void ABillingPurchasePaidByTheTestAddsItsNotesOrSwitchesAdsOff()
		{
			Shop(50);
			// `MarkPaidByTest` completes a billing purchase directly; notes3000 adds 3000 to the
			// 50 already held, giving 3050.
			Unibiller.MarkPaidByTest("pl.torvotor.pianobach.notes3000");
			Assert.Equal(3050, State.NotesPoints);
			Unibiller.MarkPaidByTest("pl.torvotor.pianobach.disableads");
			Assert.False(State.ShowAds);
			Assert.True(Greyed(Notes + "disableads"));
			// The ads item greys once bought, while the notes item stays active for further
			// purchases.
			Assert.False(Greyed(Notes + "notes3000"));
		}
	}
}
