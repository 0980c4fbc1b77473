using System.Collections.Generic;
using System.IO;
using System.Linq;
using NAudio.Midi;

namespace Torvotor.Midi
{
	/// <summary>
	/// A note of a song: MIDI channel (1..16) and note number, start and length in seconds.
	/// </summary>
	public class Note
	{
		public int Channel;
		public int NoteNumber;
		public float Time;
		public float Length;
	}

	/// <summary>
	/// A song's MIDI file (parsed by NAudio.Midi): its time signature, tempo and notes timed in seconds.
	/// </summary>
	public class MidiFile
	{
		#region Properties
		public int Numerator { get; private set; }
		/// <summary>The note value of a beat (4 = quarter).</summary>
		public int Denominator { get; private set; }
		/// <summary>Beats per minute of the last tempo set.</summary>
		public float Bpm { get; private set; }
		/// <summary>Every note in order of time.</summary>
		public List<Note> Notes { get; private set; }
		#endregion

		public MidiFile(byte[] data)
		{
			Numerator = 4;
			Denominator = 4;
			Bpm = 120;
			Notes = new List<Note>();

			NAudio.Midi.MidiFile file = new NAudio.Midi.MidiFile(new MemoryStream(data), false);
			List<MidiEvent> events = new List<MidiEvent>();
			for (int track = 0; track < file.Tracks; track++)
				events.AddRange(file.Events[track]);
			events = events.OrderBy(e => e.AbsoluteTime).ToList();

			// tempo map: (tick, seconds at that tick, seconds per tick from it on)
			List<double[]> tempos = new List<double[]> { new double[] { 0, 0, 0.5 / file.DeltaTicksPerQuarterNote } };
			foreach (MidiEvent e in events)
			{
				TempoEvent tempo = e as TempoEvent;
				TimeSignatureEvent signature = e as TimeSignatureEvent;
				if (tempo != null)
				{
					double[] last = tempos[tempos.Count - 1];
					tempos.Add(new double[] { e.AbsoluteTime, last[1] + (e.AbsoluteTime - last[0]) * last[2],
						tempo.MicrosecondsPerQuarterNote / 1000000.0 / file.DeltaTicksPerQuarterNote });
					Bpm = (float)tempo.Tempo;
				}
				else if (signature != null)
				{
					Numerator = signature.Numerator;
					Denominator = 1 << signature.Denominator;
				}
			}

			foreach (MidiEvent e in events)
			{
				NoteOnEvent note = e as NoteOnEvent;
				if (note == null || note.Velocity == 0 || note.OffEvent == null)
					continue;
				float time = Seconds(tempos, note.AbsoluteTime);
				Notes.Add(new Note { Channel = note.Channel, NoteNumber = note.NoteNumber, Time = time,
					Length = Seconds(tempos, note.OffEvent.AbsoluteTime) - time });
			}
		}

		private static float Seconds(List<double[]> tempos, long tick)
		{
			double[] t = tempos.Last(x => x[0] <= tick);
			return (float)(t[1] + (tick - t[0]) * t[2]);
		}
	}
}
