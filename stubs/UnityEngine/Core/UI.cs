// Engine stand-in: Unity's UI controls (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems), plain: they hold their values and raise their events.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg); }
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string value = "";

        /// <summary>Raised when the text shown changes (the host prints it).</summary>
        public static event Action<Text> TextChanged;

        public string text
        {
            get { return value; }
            set
            {
                string v = value ?? "";
                if (v == this.value) return;
                this.value = v;
                // Not a Unity member: raised only on a real change, when gameObject is set and not
                // isAsset.
                if (TextChanged != null && gameObject != null && !gameObject.isAsset) TextChanged(this);
            }
        }

        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; }
        public int resizeTextMaxSize { get; set; }
        /// <summary>
        /// Unity measures this from the font; here it is fontSize × lines × 1.2, e.g. 14 × 2 × 1.2
        /// = 33.6.
        /// </summary>
        public float preferredHeight { get { return fontSize * value.Split('\n').Length * 1.2f; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        /// <summary>
        /// Unity clamps fillAmount to 0–1; this stub stores any value.
        /// </summary>
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        /// <summary>
        /// Unity selects this object in the EventSystem; here it does nothing.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float current, min, max = 1f;
        [SerializeField] bool whole;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// Unlike Unity, changing minValue, maxValue or wholeNumbers here does not re-clamp or
        /// round the current value.
        /// </summary>
        public float minValue { get { return min; } set { min = value; } }
        public float maxValue { get { return max; } set { max = value; } }
        public bool wholeNumbers { get { return whole; } set { whole = value; } }

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }

    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        float current;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public float size { get; set; } = 0.2f;

        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        string current = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public Text textComponent { get; set; }

        public string text
        {
            get { return current; }
            set
            {
                string v = value ?? "";
                if (v == current) return;
                current = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }

        public bool isFocused { get; private set; }
        /// <summary>
        /// Focus is set at once; Unity's InputField takes it on its next update.
        /// </summary>
        public void ActivateInputField() { isFocused = true; }
    }

    public class Mask : UIBehaviour
    {
    }

    public class Outline : UIBehaviour { }
}
