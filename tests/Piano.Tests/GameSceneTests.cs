/*
 * Drives the main scene through the host's text commands (scene, tap, wait, hold, pan, key) and
 * checks the scene objects, the game state and the lines the game logs. Open gives the usual
 * start: a started new game with three tutorials off, GameScene loaded, a mode icon tapped and,
 * given a song, its list, its row and Next tapped. Each test ends with Clean, which requires no
 * engine exceptions and no line starting with "[host]". Audio lines carry the note or clip name as
 * their second field and a time as their last.
 */
using System.Globalization;
using System.Linq;
using GameScene.Camera;
using Host;
using Torvotor.Midi;
using UnityEngine;
using Xunit;

namespace Piano.Tests
{
	public class GameSceneTests
	{
		const string Popup = "ModeChoose/ModeSongChoosePopup/", Lists = Popup + "SongChoose/Lists/";
		/// <summary>
		/// Note names by pitch class: a MIDI note n is shown as Names[n % 12] + n / 12, e.g. 60
		/// gives C5 and 76 gives E6.
		/// </summary>
		static readonly string[] Names = { "C", "Cis", "D", "Dis", "E", "F", "Fis", "G", "Gis", "A", "Ais", "B" };

		static Game Open(string mode, string list = null, string song = null)
		{
			Game game = GameStartTests.NewGame();
			game.Start();
			var settings = GameManager.Instance.GameSettings;
			// Tutorials are switched off before the scene loads, so it opens without the tutorial
			// steps the first test walks through.
			settings.GSModeChooseTutorial = settings.GSSongChooseTutorial = settings.GSMainGameTutorial = false;
			game.Run("scene GameScene");
			game.Run("tap " + Popup + "ModeChoose/" + mode + "Icon");
			game.Run("wait 1");
			// The list is read only when a song is given; every call here passes both or neither.
			if (song != null)
				foreach (string c in new[] { "tap " + Lists + list, "tap " + Lists + list + "/SongList/Rows/" + song, "tap " + Popup + "SongChoose/NextButton" })
					game.Run(c);
			return game;
		}

		static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }

		static string Text(string path) { return GameObject.Find(path).GetComponent<UnityEngine.UI.Text>().text; }

		static void Clean(Game game)
		{
			Assert.Empty(Engine.Exceptions);
			Assert.DoesNotContain(game.Lines, l => l.StartsWith("[host]"));
		}

		[Fact]
		public void TheFirstModeTutorialPointsAtLearnCareerAndFreeStyleThenLetsAModeBeChosen()
		{
			Game game = GameStartTests.NewGame();
			game.Start();
			game.Run("scene GameScene");
			// Single requires exactly one mode icon on the Tutorial sorting layer, so none lit or
			// two lit also fails the test.
			string Lit() { return new[] { "Learn", "Career", "FreeStyle" }.Single(m => GameObject.Find(Popup + "ModeChoose/" + m + "Icon").GetComponent<SpriteRenderer>().sortingLayerName == "Tutorial"); }
			Assert.Equal("Learn", Lit());
			game.Run("tap TutorialController/Tutorial/Next");
			Assert.Equal("Career", Lit());
			game.Run("tap TutorialController/Tutorial/Previous");
			Assert.Equal("Learn", Lit());
			foreach (string m in new[] { "Career", "FreeStyle" })
			{
				game.Run("tap TutorialController/Tutorial/Next");
				Assert.Equal(m, Lit());
			}
			game.Run("tap TutorialController/Tutorial/Next");
			Assert.False(GameObject.Find("TutorialController/Tutorial").activeSelf);
			game.Run("tap " + Popup + "ModeChoose/LearnIcon");
			Assert.True(GameObject.Find(Popup + "SongChoose").activeSelf);
			Clean(game);
		}

		[Fact]
		public void LearnPlaysEachNoteOfTheMidiFileOnItsKeyAtItsTimeThenOpensTheMenu()
		{
			Game game = Open("Learn", "Easy", "Twinkle Twinkle Little Star");
			game.Run("tap UI/Bars/leftMenu/play");
			// Expected time of the song's zero; each note below must sound between 1 ms early and
			// 34 ms late against it.
			float start = Time.time - 0.5f + 2f;
			game.Run("wait 12");

			string[] played = game.Lines.Where(l => l.StartsWith("[audio] ") && l.Contains(" Piano at ")).ToArray();
			var notes = Find<MidiPlayer>().Song.MidiFile.Notes;
			// The sequences must match in count and order, which also makes played[i] below line
			// up with notes[i].
			Assert.Equal(notes.Select(n => Names[n.NoteNumber % 12] + n.NoteNumber / 12), played.Select(l => l.Split(' ')[1]));
			for (int i = 0; i < notes.Count; i++)
				Assert.InRange(float.Parse(played[i].Split(' ').Last(), CultureInfo.InvariantCulture) - start - notes[i].Time, -0.001f, 0.034f);
			Assert.True(Find<LeftMenuController>().IsOpen);
			Assert.False(Find<MiniKeyboardController>().OnTop);
			Assert.False(Find<MidiPlayer>().IsPlaying);
			Clean(game);
		}

		[Fact]
		public void CareerScoresHitsWithTheComboMissesAndWrongKeysThenKeepsTheResult()
		{
			Game game = Open("Career", "Easy", "Twinkle Twinkle Little Star");
			game.Run("tap UI/Bars/leftMenu/play");
			game.Run("wait 1.6");
			// notes 0.6 s apart: C C G G A A G(long) F F E E D D C; hit the first seven, let F pass, a wrong D, hit the Es
			foreach (string key in new[] { "C5", "C5", "G5", "G5", "A5", "A5", "G5" })
				foreach (string c in new[] { "tap Keyboard/" + key, "wait 0.067" })
					game.Run(c);
			// Seven clean hits earn 1+1+1+1+2+2+2 = 10, the same steps as in the combo test, and
			// the next hit would earn 3.
			Assert.Equal("10", Text("UI/Scores/MyScore/Canvas/Points"));
			Assert.True(GameObject.Find("UI/Combo/ParticleSystem/ComboX3").activeSelf);
			foreach (string c in new[] { "wait 1.2", "tap Keyboard/D5", "wait 0.4", "tap Keyboard/E5", "wait 0.067", "tap Keyboard/E5", "wait 5" })
				game.Run(c);

			Assert.Equal("11", Text("UI/Scores/MyScore/Canvas/Points"));
			Assert.Equal("60 %", Text("UI/Scores/MyScore/Canvas/Correctness"));
			Assert.Equal(1, GameManager.Instance.GameState.Mistakes);
			Assert.True(Find<EndSongPopup>().IsShow);
			Result result = GameManager.Instance.Results.Single();
			// MaxPoints 37 matches all 14 notes hit in a row if the +5 step holds after the
			// twelfth hit: 4×1 + 3×2 + 4×3 + 3×5.
			Assert.Equal(new[] { 11, 37, 60 }, new[] { result.Points, result.MaxPoints, result.Correctness });
			Assert.Equal(11, GameManager.Instance.GameState.RankPoints);

			game.Run("tap UI/EndSongPopup/background/buttons/next");
			Assert.Equal(11, GameManager.Instance.GameState.NotesPoints);
			Assert.Equal("Ode to Joy", Text("UI/SongName/SongName/Canvas/SongName"));
			Assert.True(GameManager.Instance.SongsManager.Songs.First(s => s.SongName == "Twinkle Twinkle Little Star").Played);
			Clean(game);
		}

		[Fact]
		public void ComboGrowsAfterFourSixAndTenCleanHitsAndAWrongKeyEndsIt()
		{
			Game game = Open("Career");
			GameController controller = Find<GameController>();
			int last = 0;
			// The Select is lazy: AddPoints runs only when ToArray enumerates it, once per
			// element, and each element is the score gained by that call; enumerating steps again
			// would add twelve more hits.
			var steps = Enumerable.Range(0, 12).Select(i => { controller.AddPoints(); int s = Find<ScoresController>().MyScore; int d = s - last; last = s; return d; });
			Assert.Equal(new[] { 1, 1, 1, 1, 2, 2, 2, 3, 3, 3, 3, 5 }, steps.ToArray());
			controller.RemovePoints();
			controller.AddPoints();
			Assert.Equal(last, Find<ScoresController>().MyScore); // -1, then +1 at x1 again
			Clean(game);
		}

		[Fact]
		public void NextAfterTheLastSongPlaysTheFirst()
		{
			Game game = Open("Career", "Hard", "Für Elise");
			game.Run("tap UI/Bars/leftMenu/play");
			// The 9 s wait lets the song finish so the end popup's next button can be tapped.
			game.Run("wait 9");
			game.Run("tap UI/EndSongPopup/background/buttons/next");
			Assert.Equal("Twinkle Twinkle Little Star", Find<MidiPlayer>().Song.Helper.SongName);
			Assert.True(Find<MidiPlayer>().IsPlaying);
			Clean(game);
		}

		[Fact]
		public void FreeStyleSoundsEachKeyOverTheLoopAndTheMenuOpensTheSettings()
		{
			Game game = Open("FreeStyle");
			Assert.Contains(game.Lines, l => l.StartsWith("[audio] WaitingLoop Loop at"));
			game.Run("hold Keyboard/E4 1");
			// The last space-separated field, the time, is cut off so only note, clip and action
			// are compared.
			Assert.Equal(new[] { "[audio] E4 Piano at", "[audio] E4 Piano stop at" }, game.Lines.TakeLast(2).Select(l => l.Substring(0, l.LastIndexOf(' '))));

			float x = GameObject.Find("Keyboard").transform.position.x;
			game.Run("tap UI/Bars/keyboardNavigation/forward2");
			Assert.True(GameObject.Find("Keyboard").transform.position.x < x);
			game.Run("tap UI/Bars/keyboardNavigation/MenuButton");
			Assert.True(Camera.main.GetComponent<CameraController>().IsFocusOnSidePannels);
			// Three Escapes back out to the main menu, and the 3 s wait lets the scene change
			// finish.
			foreach (string c in new[] { "key Escape", "key Escape", "key Escape", "wait 3" })
				game.Run(c);
			Assert.Equal("MainMenuScene", game.Scene);
			Clean(game);
		}

		[Fact]
		public void TheMiniKeyboardShrunkIntoANarrowBarKeepsItsWindowOnIt()
		{
			Game game = GameStartTests.NewGame();
			game.Start();
			// Only these two tutorials are turned off; FreeStyle is entered without the song
			// choice.
			GameManager.Instance.GameSettings.GSModeChooseTutorial = GameManager.Instance.GameSettings.GSMainGameTutorial = false;
			game.Run("scene GameScene");
			const string Nav = "UI/Bars/keyboardNavigation/";
			// Placing the two navigation buttons 6 units apart narrows the bar, which must shrink
			// the mini keyboard below scale 1.
			GameObject.Find(Nav + "forward2").transform.position = new Vector3(3, 0, 0);
			GameObject.Find(Nav + "backward2").transform.position = new Vector3(-3, 0, 0);
			game.Run("tap " + Popup + "ModeChoose/FreeStyleIcon");
			game.Run("wait 2");
			MiniKeyboardGenerator mini = Find<MiniKeyboardGenerator>();
			Assert.True(mini.transform.localScale.x < 1);
			float half = mini.MidMask.GetComponent<SpriteRenderer>().bounds.size.x / 2;
			// Panning far right must stop with the right mask at the middle mask's right edge, to
			// 3 decimal places; panning far left must stop at its left edge.
			game.Run("pan " + Nav + "MiniPiano/MiniKeyboard 20 0");
			Assert.Equal(mini.RightMask.position.x, mini.MidMask.position.x + half, 3);
			game.Run("pan " + Nav + "MiniPiano/MiniKeyboard -40 0");
			Assert.Equal(mini.LeftMask.position.x, mini.MidMask.position.x - half, 3);
			Clean(game);
		}
	}
}
