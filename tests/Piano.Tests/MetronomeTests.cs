/*
 * Opens the metronome from the settings list and checks its controls and its sound. It covers the
 * tempo slider and tap-tempo button, the tempo names, the meter arrows, the sound choice, and
 * settings that outlast a restart on the same directory. Ticks() rebuilds what Play scheduled from
 * the MetronomAudioSource log lines, so tests compare clip names and the spacing of their times.
 * Each test gets a fresh directory from SettingsTests, except the first, which reopens its own
 * directory to check persistence.
 */
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Piano.Tests
{
    public class MetronomeTests
    {
        /// <summary>
        /// Path prefix of the metronome instance created under the main camera.
        /// </summary>
        const string M = "Main Camera/Metronome(Clone)/MetronomeGUI/";

        static MetronomeGUIController Open(Game game)
        {
            game.Run("tap UI/SettingsList/Rows/SettingsMetronome/MetronomeSettings");
            return Engine.FindPath(M, false).GetComponent<MetronomeGUIController>();
        }

        static string Text(string path) { return Engine.FindPath(M + path, false).GetComponent<Text>().text; }

        // The clips of the ticks Play schedules, in order, and the times between them.
        static string[] Ticks(Game game, int from, out float[] gaps)
        {
            // Stop lines are skipped so that only scheduled ticks remain. Each line is split on
            // spaces: field 2 is the clip name and field 4 the scheduled time.
            var ticks = game.Lines.Skip(from).Where(l => l.StartsWith("[audio] MetronomAudioSource") && !l.Contains(" stop ")).Select(l => l.Split(' ')).ToArray();
            float[] at = ticks.Select(t => float.Parse(t[4], System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            // Gaps are the differences between consecutive times; for example, times 0, 0.5 and
            // 1.0 give gaps 0.5 and 0.5.
            gaps = at.Skip(1).Select((t, i) => t - at[i]).ToArray();
            return ticks.Select(t => t[2]).ToArray();
        }

        [Fact]
        public void TheMetronomeSetsTempoMeterAndSoundTicksWithAccentsAndKeepsItsSettings()
        {
            string dir = SettingsTests.NewDir();
            Game game = SettingsTests.OpenSettings(dir);
            MetronomeGUIController gui = Open(game);
            game.Run("slide " + M + "TapVolume_Side/SliderTempo 90");
            Assert.Equal(("90", "Andante"), (Text("TapVolume_Side/SliderTempo/tempoValue_txt"), Text("TapVolume_Side/tempoName_Txt")));
            for (int i = 0; i < 4; i++) game.Run("release " + M + "TapVolume_Side/tap_button");
            // Four taps on the tap button replace the slider's 90 with 120, and the tempo name
            // changes from Andante to Moderato.
            Assert.Equal(("120", "Moderato"), (Text("TapVolume_Side/SliderTempo/tempoValue_txt"), Text("TapVolume_Side/tempoName_Txt")));
            game.Run("tap " + M + "MeterPlay_Side/Meter/arrow_down_metrumUp");
            // The down arrow changes the meter numerator to the 3 checked after the reopen, and
            // changeMusic1 selects sound 1.
            game.Run("tap " + M + "MeterPlay_Side/ChangeMusic/changeMusic1");
            int from = game.Lines.Count;
            gui.Play(false);
            game.Run("wait 3");
            string[] ticks = Ticks(game, from, out float[] gaps);
            Assert.True(ticks.Length >= 12);
            // At 120 beats a minute a beat lasts 60 / 120 = 0.5 seconds, which is the gap between
            // all ticks.
            Assert.All(gaps, g => Assert.Equal(0.5f, g, 2));
            // With a meter of 3 every third tick, from the first, is the accent clip and the rest
            // are the normal clip.
            Assert.All(ticks.Select((t, i) => (t, i)), x => Assert.Equal(x.i % 3 == 0 ? "AkcentMBell" : "CowBell", x.t));
            gui.StopMusic();
            Assert.False(gui.isPlaying);
            game.Run("tap Main Camera/Metronome(Clone)/close");
            game.Run("wait 1");
            Assert.False(Metronome.Instance.gameObject.activeSelf);
            Assert.Empty(Engine.Exceptions);

            // Reopening on the same directory must show the stored tempo, meter and sound choice.
            game = SettingsTests.OpenSettings(dir);
            Open(game);
            Assert.Equal(("120", "3", "4"), (Text("TapVolume_Side/SliderTempo/tempoValue_txt"), Text("MeterPlay_Side/Meter/frame_metrumUp/metrumUp_txt"), Text("MeterPlay_Side/Meter/frame_metrumDown/metrumDown_txt")));
            Assert.Equal(1, MetronomeManagerScript.Instance.settings.metronomeWhichSound);
        }

        [Fact]
        public void TapTempoAveragesTheIntervalsAndStartsAgainAfterAPauseOverTwoSeconds()
        {
            Game game = SettingsTests.OpenSettings(SettingsTests.NewDir());
            Open(game);
            string tap = "release " + M + "TapVolume_Side/tap_button";
            game.Run(tap); game.Run(tap); game.Run("wait 0.5"); game.Run(tap);
            Assert.Equal("80", Text("TapVolume_Side/SliderTempo/tempoValue_txt"));
            game.Run("wait 2.5");
            game.Run(tap); game.Run("wait 0.5"); game.Run(tap);
            // After a 2.5 second pause the earlier taps no longer count, so the tempo comes only
            // from the taps after it.
            Assert.Equal("60", Text("TapVolume_Side/SliderTempo/tempoValue_txt"));
        }

        [Theory]
        [InlineData(3, "AkcentMClass ClassMet AkcentSClass ClassMet AkcentMClass ClassMet AkcentSClass ClassMet")]
        [InlineData(5, "AkcentMClass ClassMet ClassMet AkcentSClass ClassMet AkcentMClass ClassMet ClassMet")]
        public void AccentsFollowTheMeter(int meterCounter, string expected)
        {
            Game game = SettingsTests.OpenSettings(SettingsTests.NewDir());
            MetronomeManagerScript.Instance.settings.metronomeMetrumUp = meterCounter;
            MetronomeGUIController gui = Open(game);
            int from = game.Lines.Count;
            gui.Play(false);
            // Play logs its ticks as soon as it is called, so no wait is needed. The main accent
            // opens the cycle and the secondary accent falls at tick 2 for meter 3 and at tick 3
            // for meter 5.
            Assert.Equal(expected, string.Join(" ", Ticks(game, from, out _)));
        }

        [Fact]
        public void TheTempoNameFollowsItsBands()
        {
            Game game = SettingsTests.OpenSettings(SettingsTests.NewDir());
            Open(game);
            Slider tempo = Engine.FindPath(M + "TapVolume_Side/SliderTempo", false).GetComponent<Slider>();
            // Each pair of values sits on the two sides of a band edge; for example, 24 reads
            // Larghissimo and 25 reads Grave. The label text is trimmed before comparing.
            var names = new[] { 24, 25, 60, 61, 66, 67, 108, 109, 120, 121, 168, 169, 200, 201 }.Select(t => { tempo.value = t; return Text("TapVolume_Side/tempoName_Txt").Trim(); });
            Assert.Equal("Larghissimo Grave Lento Larghetto Larghetto Adagio Andante Moderato Moderato Allegro Allegro Presto Presto Prestissimo", string.Join(" ", names));
        }
    }
}
