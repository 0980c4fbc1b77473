using UnityEngine;

namespace Torvotor.Midi
{
	/// <summary>
	/// A song of the catalogue with its MIDI file (Resources/Songs/&lt;SongName&gt;.mid, read on first use).
	/// </summary>
	public class Song
	{
		#region Fields
		private const string SONGS_PATH = "Songs/";

		private MidiFile midiFile;
		#endregion

		#region Properties
		public SongHelper_v2 Helper { get; private set; }

		public MidiFile MidiFile
		{
			get
			{
				if (object.ReferenceEquals(midiFile, null))
					midiFile = new MidiFile(Resources.Load<TextAsset>(SONGS_PATH + Helper.SongName).bytes);
				return midiFile;
			}
		}
		#endregion

		public Song(SongHelper_v2 helper)
		{
			Helper = helper;
		}
	}
}
