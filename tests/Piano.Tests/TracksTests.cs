/*
 * Drives the tracks scene: songs listed by difficulty, the search field, and the three sliding
 * list buttons. `Tracks` starts a game and opens the scene. `Rows` returns the child names under a
 * list's rows. `Field` holds the host's type command for the search input, so appending text types
 * it. Typing hides the level lists and fills the search list; clearing restores them.
 */
using System.Linq;
using Host;
using TouchScript;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Piano.Tests
{
	public class TracksTests
	{
		/// <summary>
		/// `Field` ends with a space, so the search text can be appended straight to the command.
		/// </summary>
		const string Lists = "UI/MusicFolderSearch/Lists/", Field = "type UI/MusicFolderSearch/SearchPanel/InputField ";

		static string[] Rows(string list)
		{
			return Engine.FindPath(Lists + list + "/SongsList/Rows", false).transform.Cast<Transform>().Select(t => t.name).ToArray();
		}

		static Game Tracks()
		{
			Game game = GameStartTests.NewGame();
			game.Start();
			game.Run("scene TracksScene");
			return game;
		}

		[Fact]
		public void TracksListSongsByLevelSearchAndGoBackToTheMenu()
		{
			Game game = Tracks();
			Assert.Equal(new[] { "Twinkle Twinkle Little Star", "Ode to Joy", "Jingle Bells", "Mary Had a Little Lamb" }, Rows("Easy"));
			Assert.Equal(new[] { "Minuet in G", "Greensleeves", "Canon in D" }, Rows("Normal"));
			Assert.Equal(new[] { "Für Elise", "Turkish March", "In the Hall of the Mountain King" }, Rows("Hard"));

			game.Run(Field + "little");
			Assert.Equal(new[] { "Twinkle Twinkle Little Star", "Mary Had a Little Lamb" }, Rows("SearchList"));
			// While a search is active, the level lists are hidden; clearing the field brings them
			// back and hides the found-count panel.
			Assert.False(Engine.FindPath(Lists + "Easy", false).activeSelf);
			game.Run("tap UI/Buttons/CleanSearchField");
			Assert.True(Engine.FindPath(Lists + "Easy", false).activeSelf);
			Assert.False(Engine.FindPath(Lists + "FoundElements", false).activeSelf);
			Assert.Equal(4, Rows("Easy").Length);

			game.Run("tap " + Lists + "Hard");
			// Only the chosen list's collider stays on, so only that list takes touches.
			Assert.True(Engine.FindPath(Lists + "Hard/SongsList", false).GetComponent<BoxCollider2D>().enabled);
			Assert.False(Engine.FindPath(Lists + "Easy/SongsList", false).GetComponent<BoxCollider2D>().enabled);
			game.Run("key Escape");
			Assert.Equal("MainMenuScene", game.Scene);
			Assert.Empty(Engine.Exceptions);
		}

		[Fact]
		public void TwoQuickListChoicesSettleTheButtonsWhereTheSecondPutsThem()
		{
			Game game = Tracks();
			// Easy is moved out of place first, so the final positions come from the choices made,
			// not from where the buttons started.
			GameObject.Find(Lists + "Easy").transform.localPosition = new Vector3(0, 1, 0);
			game.Run("tap " + Lists + "Hard");
			game.Run("tap " + Lists + "Easy");
			foreach (string list in new[] { "Hard", "Easy" })
			{
				// Each press and release is one time step apart, so the second choice arrives
				// while the first is still moving.
				TouchInput.Press(GameObject.Find(Lists + list));
				game.Frames(Time.Step);
				TouchInput.Release(GameObject.Find(Lists + list));
				game.Frames(Time.Step);
			}
			game.Run("wait 2");
			// After two seconds, the buttons rest below one another: Normal at -1.9 and Hard at
			// -2.9.
			Assert.Equal(-1.9f, GameObject.Find(Lists + "Normal").transform.localPosition.y, 3);
			Assert.Equal(-2.9f, GameObject.Find(Lists + "Hard").transform.localPosition.y, 3);
		}

		[Fact]
		public void SearchMatchesTitleOrAuthorIgnoringCaseAndCountsThem()
		{
			Game game = Tracks();
			Text found = Engine.FindPath(Lists + "FoundElements/Texts/Text", false).GetComponent<Text>();
			game.Run(Field + "BEETHOVEN");
			// Neither title contains "beethoven", so these matches come from a field other than
			// the title, and case is ignored.
			Assert.Equal(new[] { "Ode to Joy", "Für Elise" }, Rows("SearchList"));
			Assert.Equal("Elements found: 2", found.text);
			game.Run(Field + "mArY");
			Assert.Equal(new[] { "Mary Had a Little Lamb" }, Rows("SearchList"));
			Assert.Equal("Elements found: 1", found.text);
			game.Run(Field + "xyz");
			Assert.Empty(Rows("SearchList"));
			Assert.Equal("Elements found: 0", found.text);
			// The trimmed command types nothing, which clears the search, and the Normal list
			// shows its three songs again.
			game.Run(Field.Trim());
			Assert.Equal(3, Rows("Normal").Length);
			Assert.True(Engine.FindPath(Lists + "Normal", false).activeSelf);
		}
	}
}
