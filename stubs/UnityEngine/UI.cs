// Stands in for the Unity engine (UnityEngine.UI): the controls the DranoNo front end uses, with the
// behaviour it relies on (Slider clamps and rounds, events only on a change, clicks only when allowed).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        /// <summary>Rich-text tags are kept as written.</summary>
        public string text { get; set; } = "";
        public TextAnchor alignment { get; set; }
    }

    public class Image : Graphic { }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white };

        /// <summary>Whether a user can act on it now: enabled, on an active object and interactable.</summary>
        protected bool CanAct() { return enabled && gameObject.activeInHierarchy && interactable; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>A click reaches onClick only when the button is enabled, active and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (CanAct()) onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        bool on;

        /// <summary>onValueChanged is raised only when the value changes.</summary>
        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(on); }
        }

        public virtual void OnPointerClick(PointerEventData eventData) { if (CanAct()) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        float min, max = 1f, current;
        bool whole;

        public float minValue { get { return min; } set { if (min == value) return; min = value; Set(current); } }
        public float maxValue { get { return max; } set { if (max == value) return; max = value; Set(current); } }
        public bool wholeNumbers { get { return whole; } set { if (whole == value) return; whole = value; Set(current); } }

        /// <summary>Clamped to [minValue, maxValue], rounded with wholeNumbers; onValueChanged only on a change.</summary>
        public float value
        {
            get { return whole ? Mathf.Round(current) : current; }
            set { Set(value); }
        }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, min, max);
            if (whole) v = Mathf.Round(v);
            if (current == v) return;
            current = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        string content = "";

        public Text textComponent { get; set; }

        /// <summary>Shown by the text component.</summary>
        public string text
        {
            get { return content; }
            set { content = value ?? ""; if (textComponent != null) textComponent.text = content; }
        }
    }
}
