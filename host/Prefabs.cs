// Prefab content the scripts need that lookups cannot supply: the parts with their components and inspector values,
// and the UI-event bindings the prefab holds. Each builder runs on the prefab Resources.Load gives, before it is cloned.
using Torvotor.GUI;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Static builders that add components and inspector values to prefab assets; each builder
    /// works on the object Resources.Load returns, so what it adds is carried by every later clone.
    /// </summary>
    public static class Prefabs
    {
        public const string METRONOME = "Prefabs/Metronome/Metronome";

        /// <summary>
        /// The prefab object filled most recently, kept so that a repeated call on the same loaded
        /// object does nothing.
        /// </summary>
        static Metronome metronome;

        /// <summary>The "Prefabs/Metronome/Metronome" prefab (Metronome.Instance clones it), filled once per start.</summary>
        public static void Metronome()
        {
            Metronome prefab = Resources.Load<Metronome>(METRONOME);
            // Without this check, a second scene entry would add a second copy of every component
            // below; a newly loaded object differs from the stored one and is filled again.
            if (metronome == prefab) return;
            metronome = prefab;
            GameObject root = prefab.gameObject;
            // MetronomeSliders must share this object with MetronomeGUIController, since its Awake
            // gets the controller by GetComponent on its own object.
            Add<MetronomeGUIController>(root, "MetronomeGUI");
            Add<MetronomeSliders>(root, "MetronomeGUI");

            const string tap = "MetronomeGUI/TapVolume_Side/";
            Add<Text>(root, tap + "tempoName_Txt");
            Add<GUIButton>(root, tap + "tap_button");
            Slider tempo = Add<Slider>(root, tap + "SliderTempo");
            // The tempo range is 1 to 240 in whole steps; the saved default tempo of 120 lies
            // inside it.
            tempo.minValue = 1;
            tempo.maxValue = 240;
            tempo.wholeNumbers = true;
            Add<Text>(root, tap + "SliderTempo/tempoValue_txt");
            // Each arrow gets a GUIButton and a DoubleTap_LongPressScript whose type and direction
            // choose which slider value changes and which way.
            Arrow(root, tap + "SliderTempo/arrow_down", MetronomeGUIController.SliderValuesTypes.tempo, MetronomeGUIController.Directions.down);
            Arrow(root, tap + "SliderTempo/arrow_up", MetronomeGUIController.SliderValuesTypes.tempo, MetronomeGUIController.Directions.up);
            Add<Slider>(root, tap + "SliderVolume");
            Arrow(root, tap + "SliderVolume/minus", MetronomeGUIController.SliderValuesTypes.volume, MetronomeGUIController.Directions.down);
            Arrow(root, tap + "SliderVolume/plus", MetronomeGUIController.SliderValuesTypes.volume, MetronomeGUIController.Directions.up);

            // The meter's children are complete: Metronome.Start asks each for a GUIButton and a DoubleTap_LongPressScript.
            const string meter = "MetronomeGUI/MeterPlay_Side/Meter/";
            // The six meter buttons: a frame and an up/down arrow pair for each of the two meter
            // numbers.
            foreach (string button in new[] { "frame_metrumUp", "frame_metrumDown", "arrow_down_metrumUp", "arrow_up_metrumUp", "arrow_down_metrumDown", "arrow_up_metrumDown" })
            {
                Add<GUIButton>(root, meter + button);
            }
            Add<Text>(root, meter + "frame_metrumUp/metrumUp_txt");
            Add<Text>(root, meter + "frame_metrumDown/metrumDown_txt");
            Add<Text>(root, meter + "metrum_txt");
            Add<Text>(root, meter + "metrum5_txt");
            // Enumerating a Transform visits only its direct children, so the frames, arrows and
            // the two meter texts are each passed once, after their components above exist.
            foreach (Transform part in root.transform.Find(meter)) Engine.Complete(part.gameObject);

            // Adds buttons to changeMusic0, changeMusic1 and changeMusic2.
            for (int i = 0; i < 3; i++) Add<GUIButton>(root, "MetronomeGUI/MeterPlay_Side/ChangeMusic/changeMusic" + i);
            Add<GUIButton>(root, "MetronomeGUI/MeterPlay_Side/play");
            // The play object carries both a button and a check box.
            Add<GUICheckBox>(root, "MetronomeGUI/MeterPlay_Side/play");
            Add<GUIButton>(root, "close");
            // metronomeOFF gets a long-press script, a pan gesture and a button on the same
            // object.
            Add<MetOFF_LongPressScript>(root, "metronomeOFF");
            Add<PanGesture>(root, "metronomeOFF");
            Add<GUIButton>(root, "metronomeOFF");
        }

        /// <summary>
        /// Transform.Find returns null for a missing path, and reading gameObject on it then
        /// throws, so every path given here must exist under root; the new component is returned so
        /// callers can set its values.
        /// </summary>
        static T Add<T>(GameObject root, string path) where T : Component
        {
            return root.transform.Find(path).gameObject.AddComponent<T>();
        }

        static void Arrow(GameObject root, string path, MetronomeGUIController.SliderValuesTypes type, MetronomeGUIController.Directions direction)
        {
            Add<GUIButton>(root, path);
            DoubleTap_LongPressScript script = Add<DoubleTap_LongPressScript>(root, path);
            script.type = type;
            script.direction = direction;
        }
    }

    /// <summary>The metronome prefab's slider bindings: onValueChanged calls SliderTempoChange / SliderVolumeChange.</summary>
    public class MetronomeSliders : MonoBehaviour
    {
        void Awake()
        {
            // Listeners close over this controller, looked up once when Awake runs; the slider
            // paths are relative to MetronomeGUI, matching the tap paths used by the builder.
            MetronomeGUIController gui = GetComponent<MetronomeGUIController>();
            // The slider's new value v is discarded; the controller method is called with no
            // argument.
            transform.Find("TapVolume_Side/SliderTempo").GetComponent<Slider>().onValueChanged.AddListener(v => gui.SliderTempoChange());
            transform.Find("TapVolume_Side/SliderVolume").GetComponent<Slider>().onValueChanged.AddListener(v => gui.SliderVolumeChange());
        }
    }
}
