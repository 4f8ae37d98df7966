// Stand-in for the Unity engine (UnityEngine API subset that the game's scripts call).
// UnityEvents, pointer event interfaces, the uGUI components and Canvas. No drawing, no layout.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    public class PointerEventData
    {
        internal PointerEventData() { }
        public GameObject pointerEnter { get; set; }
    }
}

namespace UnityEngine.Rendering
{
    // Placeholder: UIControl.cs only has a `using` for this namespace.
    public enum ShadowCastingMode { Off = 0 }
}

namespace UnityEngine
{
    /// <summary>
    /// Empty here; Unity's Canvas carries render mode, sorting and scaling settings.
    /// </summary>
    public sealed class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public class Image : Graphic
    {
        float fill = 1;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = Color.white, highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f),
            pressedColor = new Color(0.784313738f, 0.784313738f, 0.784313738f),
            disabledColor = new Color(0.784313738f, 0.784313738f, 0.784313738f, 0.5f), colorMultiplier = 1, fadeDuration = 0.1f
        };
        // The Image on the same GameObject (Unity's target graphic).
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        bool on;
        public ToggleGroup group { get; set; }
        public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();
        public bool isOn
        {
            get { return on; }
            set
            {
                bool inGroup = group && group.gameObject.activeInHierarchy && gameObject.activeInHierarchy;
                // As Unity's ToggleGroup (allowSwitchOff false): the group's only toggle that is on stays on.
                if (inGroup && !value && !group.ActiveToggles().Any(t => t != this)) value = true;
                if (on == value) return;
                on = value;
                if (inGroup && on)
                    foreach (Toggle t in FindObjectsOfType<Toggle>())
                        if (t != this && t.group == group && t.on) { t.on = false; t.onValueChanged.Invoke(false); }
                onValueChanged.Invoke(on);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        // The group's active toggles that are on, in creation order.
        public IEnumerable<Toggle> ActiveToggles() { return FindObjectsOfType<Toggle>().Where(t => t.group == this && t.isOn); }
    }

    public class Slider : Selectable
    {
        float min, max = 1, val;
        bool whole;
        public RectTransform fillRect { get; set; }
        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();
        public float minValue { get { return min; } set { if (min != value) { min = value; Set(val); } } }
        public float maxValue { get { return max; } set { if (max != value) { max = value; Set(val); } } }
        public bool wholeNumbers { get { return whole; } set { if (whole != value) { whole = value; Set(val); } } }
        public float value { get { return val; } set { Set(value); } }
        void Set(float v)
        {
            v = Mathf.Clamp(v, min, max);
            if (whole) v = (float)Math.Round(v, MidpointRounding.ToEven);
            if (v == val) return;
            val = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        int val;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public UnityEvent<int> onValueChanged { get; set; } = new UnityEvent<int>();
        public int value
        {
            get { return val; }
            set
            {
                if (options.Count == 0) return;
                int v = Math.Max(0, Math.Min(value, options.Count - 1));
                if (v == val) return;
                val = v;
                onValueChanged.Invoke(v);
            }
        }
        public void AddOptions(List<OptionData> options) { this.options.AddRange(options); }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// The text is stored as given; Unity's InputField raises onValueChanged on a change, which
        /// this stub lacks.
        /// </summary>
        public string text { get; set; } = "";
        public Graphic placeholder { get; set; }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform viewport { get; set; }
    }
}
