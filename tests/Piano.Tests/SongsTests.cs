/*
 * Checks the song catalogue behind `SongsManager` and `SongsPacksManager`: sort order, next-song
 * choice, saved flags, and the time data read from each song's MIDI file. `Names` turns song
 * helpers into titles. `SongNamed` wraps a catalogue entry in a `Song` so its MIDI file can be
 * read. Each test starts from `GameStartTests.NewGame`, so saved state comes only from within the
 * test.
 */
using System.Linq;
using Midi.Helpers;
using Torvotor.Midi;
using UnityEngine;
using Xunit;

namespace Piano.Tests
{
	public class SongsTests
	{
		static string[] Names(SongHelper_v2[] songs) { return songs.Select(s => s.SongName).ToArray(); }

		static Song SongNamed(SongsManager songs, string name) { return new Song(songs.Songs.First(s => s.SongName == name)); }

		[Fact]
		public void SongsSortByDifficultyWithPurchasedFirst()
		{
			GameStartTests.NewGame();
			SongsManager songs = new SongsManager();
			Assert.Equal(new[] { "Twinkle Twinkle Little Star", "Ode to Joy", "Jingle Bells", "Mary Had a Little Lamb",
				"Minuet in G", "Greensleeves", "Canon in D", "Für Elise", "Turkish March", "In the Hall of the Mountain King" },
				Names(songs.SortedSongs));

			// Purchasing the last hard song and resorting moves it ahead of Turkish March, while
			// Für Elise stays first. The last three entries, positions 8 to 10, show this.
			songs.SetItemToPurchased("In the Hall of the Mountain King");
			songs.Sort();
			Assert.Equal(new[] { "Für Elise", "In the Hall of the Mountain King", "Turkish March" }, Names(songs.SortedSongs).Skip(7));
		}

		[Fact]
		public void NextSongSkipsSongsNotBoughtAndWrapsAfterTheLast()
		{
			GameStartTests.NewGame();
			SongsManager songs = new SongsManager();
			// From Ode to Joy, the unbought Jingle Bells and Mary Had a Little Lamb are skipped.
			// From Für Elise, the unbought hard songs are skipped and the choice wraps to the
			// first song.
			Assert.Equal("Minuet in G", songs.TakeNextSong(SongNamed(songs, "Ode to Joy")).SongName);
			Assert.Equal("Twinkle Twinkle Little Star", songs.TakeNextSong(SongNamed(songs, "Für Elise")).SongName);
		}

		[Fact]
		public void PurchasedPlayedAndPackFlagsComeBackAfterARestart()
		{
			GameStartTests.NewGame();
			string dir = Application.persistentDataPath;
			SongsManager songs = new SongsManager();
			SongsPacksManager packs = new SongsPacksManager();
			Assert.False(songs.Songs.First(s => s.SongName == "Canon in D").Purchased);
			songs.SetItemToPurchased("Canon in D");
			songs.SetSongAsPlayed(SongNamed(songs, "Ode to Joy"));
			songs.Save();
			// Index 1 is the second pack; after reload, the flags read true, false, true.
			packs.songsPack[1].avaible = false;
			packs.Save();

			// The new `Game` on the same data folder reloads, and fresh managers read only what
			// `Save` wrote.
			new Host.Game(dir);
			songs = new SongsManager();
			packs = new SongsPacksManager();
			Assert.Equal(new[] { "Ode to Joy" }, Names(songs.Songs.Where(s => s.Played).ToArray()));
			Assert.Equal(new[] { "Twinkle Twinkle Little Star", "Ode to Joy", "Minuet in G", "Für Elise", "Canon in D" },
				Names(songs.Songs.Where(s => s.Purchased).ToArray()));
			Assert.Equal(new[] { true, false, true }, packs.songsPack.Select(p => p.avaible));
			Assert.True(packs.songsPack.Last().isMega);
		}

		[Fact]
		public void SongTimesConvertAndCoverTheirMidiFiles()
		{
			GameStartTests.NewGame();
			// "1:05" is 1 × 60 + 5 = 65 seconds.
			Assert.Equal(65, TimeStringToTimeInSecondsConverter.Convert("1:05"));
			foreach (SongHelper_v2 helper in new SongsManager().Songs)
			{
				Note last = new Song(helper).MidiFile.Notes.Last();
				int seconds = TimeStringToTimeInSecondsConverter.Convert(helper.Time);
				// The listed time may round up: the last note's end must fall within one second
				// below the listed seconds.
				Assert.InRange(last.Time + last.Length, seconds - 1, seconds);
			}
		}

		[Fact]
		public void SongReadsTimeSignatureTempoAndNoteTimesFromItsMidiFile()
		{
			GameStartTests.NewGame();
			SongsManager songs = new SongsManager();
			MidiFile elise = SongNamed(songs, "Für Elise").MidiFile;
			Assert.Equal(new[] { 3, 8 }, new[] { elise.Numerator, elise.Denominator });
			Assert.Equal(65, elise.Bpm, 0);

			MidiFile ode = SongNamed(songs, "Ode to Joy").MidiFile;
			Assert.Equal(new[] { 4, 4 }, new[] { ode.Numerator, ode.Denominator });
			Note held = ode.Notes[12];
			Assert.Equal(new[] { 1, 64 }, new[] { held.Channel, held.NoteNumber });
			// The expected values assume 110 beats per minute: note 12 starts at 12 beats × 60 /
			// 110 ≈ 6.545 s, and it lasts 1.5 beats ≈ 0.818 s, checked to one decimal.
			Assert.Equal(12 * 60f / 110, held.Time, 3);
			Assert.Equal(1.5f * 60 / 110, held.Length, 1);
		}
	}
}
