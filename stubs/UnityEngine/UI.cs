// Stand-in for the Unity engine: the uGUI components (headless: they keep their values; clicks come from the code or a test).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
        public bool preserveAspect { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        string value = "";
        public string text { get { return value; } set { this.value = value ?? ""; } }
        public int fontSize { get; set; } = 14;
        // No fonts are rendered: a character is as wide as half the font size, a line as high as the font size.
        public float preferredWidth
        {
            get { float w = 0; foreach (var line in value.Split('\n')) w = Mathf.Max(w, line.Length * fontSize * 0.5f); return w; }
        }
        public float preferredHeight
        {
            get
            {
                float width = ((RectTransform)transform).sizeDelta.x;
                int lines = 0;
                foreach (var line in value.Split('\n'))
                    lines += width > 0 ? Mathf.Max(1, Mathf.CeilToInt(line.Length * fontSize * 0.5f / width)) : 1;
                return lines * fontSize;
            }
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        ToggleGroup groupValue;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group
        {
            get { return groupValue; }
            set { groupValue?.toggles.Remove(this); groupValue = value; if (value != null) value.toggles.Add(this); }
        }
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                if (!value && groupValue != null && !groupValue.allowSwitchOff && groupValue.toggles.TrueForAll(t => t == this || !t.on)) return;
                on = value;
                if (value && groupValue != null)
                    foreach (var t in groupValue.toggles.ToArray()) if (t != this && t.on) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : Behaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
    }

    public class Slider : Selectable
    {
        float v;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;
        public float value { get { return v; } set { v = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class Scrollbar : Selectable
    {
        public float value { get; set; }
    }

    public class InputField : Selectable
    {
        string value = "";
        public string text { get { return value; } set { this.value = value ?? ""; } }
        public bool readOnly { get; set; }
    }

    public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public bool horizontal { get; set; } = true;
        public Vector2 velocity { get; set; }
        /// <summary>
        /// Empty drag handlers: a drag here moves no content and sets no velocity, whereas Unity's
        /// ScrollRect moves its content while it is dragged.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public abstract class LayoutGroup : Behaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }

    public class LayoutElement : Behaviour
    {
        public float minWidth { get; set; } = -1;
        public float preferredWidth { get; set; } = -1;
    }

    public static class LayoutUtility
    {
        /// <summary>
        /// Only a LayoutElement with a preferredWidth of 0 or more is read, and failing that a
        /// Text's width, else 0; Unity's LayoutUtility asks every layout element on the object,
        /// layout groups included, and takes the one with the highest priority.
        /// </summary>
        public static float GetPreferredWidth(RectTransform rect)
        {
            var le = rect.gameObject.Find(typeof(LayoutElement)) as LayoutElement;
            if (le != null && le.preferredWidth >= 0) return le.preferredWidth;
            var text = rect.gameObject.Find(typeof(Text)) as Text;
            return text != null ? text.preferredWidth : 0;
        }
    }

    /// <summary>Nothing is drawn, so a pointer over the screen hits no graphic.</summary>
    public class GraphicRaycaster : Behaviour
    {
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}
