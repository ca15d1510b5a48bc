// Stand-in for UnityEngine.UI (the engine is not on this machine): Graphic/Image/Text, Selectable/
// Button/Toggle/Slider/InputField/Dropdown, ScrollRect, CanvasScaler, GraphicRaycaster, and the
// text measurement (TextGenerator) they use. No drawing: the state is kept for the code to read.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { m_name = name; }
    }

    /// <summary>Carries what the layout needs: font size, line spacing and the width to wrap at.</summary>
    public struct TextGenerationSettings
    {
        public Font font;
        public int fontSize;
        public float lineSpacing;
        public Vector2 generationExtents;
        public HorizontalWrapMode horizontalOverflow;
        public float scaleFactor;
        public bool richText;
    }

    public class TextGenerator
    {
        /// <summary>Lines × line height (fontSize × 1.2 × lineSpacing): explicit line breaks, plus wrapping
        /// once a line holds more than width / fontSize characters.</summary>
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            int size = settings.fontSize > 0 ? settings.fontSize : 14;
            float spacing = settings.lineSpacing > 0 ? settings.lineSpacing : 1f;
            int perLine = settings.horizontalOverflow == HorizontalWrapMode.Overflow || settings.generationExtents.x <= 0
                ? int.MaxValue : Math.Max(1, (int)(settings.generationExtents.x / size));
            int lines = 0;
            foreach (var line in (str ?? "").Replace("\r\n", "\n").Split('\n'))
                lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
            return lines * size * 1.2f * spacing;
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            int size = settings.fontSize > 0 ? settings.fontSize : 14;
            int longest = 0;
            foreach (var line in (str ?? "").Split('\n')) longest = Math.Max(longest, line.Length);
            return longest * size;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public Material material { get; set; }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public void SetAllDirty() { }
        public void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return sprite; } set { sprite = value; } }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        float m_fill = 1f;
        public float fillAmount { get { return m_fill; } set { m_fill = Mathf.Clamp01(value); } }
        public bool preserveAspect { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public Font font { get; set; }
        public FontStyle fontStyle { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                font = font, fontSize = fontSize, lineSpacing = lineSpacing, generationExtents = extents,
                horizontalOverflow = horizontalOverflow, scaleFactor = 1f, richText = supportRichText,
            };
        }

        public float preferredHeight { get { return new TextGenerator().GetPreferredHeight(text, GetGenerationSettings(rectTransform.rect.size)); } }
        public float preferredWidth { get { return new TextGenerator().GetPreferredWidth(text, GetGenerationSettings(rectTransform.rect.size)); } }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite selectedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier, fadeDuration;
        public static ColorBlock defaultColorBlock
        {
            get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, disabledColor = Color.gray, colorMultiplier = 1, fadeDuration = 0.1f }; }
        }
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }

        public bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;
        public SpriteState spriteState { get; set; }
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        Graphic m_target;
        public Graphic targetGraphic { get { return m_target ?? (m_target = gameObject?.GetComponent<Image>()); } set { m_target = value; } }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public bool IsInteractable() { return interactable; }
        public virtual void Select() { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        internal void Press()
        {
            try { onClick.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic { get; set; }
        ToggleGroup m_group;
        bool m_isOn;

        public ToggleGroup group
        {
            get { return m_group; }
            set { m_group = value; }
        }

        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value) return;
                m_isOn = value;
                if (value && m_group != null) m_group.TurnOffOthers(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }

        internal void TurnOffOthers(Toggle on)
        {
            foreach (var t in transform.root.gameObject.GetComponentsInChildren<Toggle>(true))
                if (t != on && t.group == this) t.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        float m_min, m_max = 1f, m_value;
        public bool wholeNumbers { get; set; }

        public float minValue { get { return m_min; } set { m_min = value; Set(m_value, true); } }
        public float maxValue { get { return m_max; } set { m_max = value; Set(m_value, true); } }
        public float value { get { return m_value; } set { Set(value, true); } }
        public float normalizedValue { get { return m_max == m_min ? 0 : (m_value - m_min) / (m_max - m_min); } set { value = Mathf.Lerp(m_min, m_max, value); } }

        public void SetValueWithoutNotify(float input) { Set(input, false); }

        void Set(float v, bool notify)
        {
            v = Mathf.Clamp(v, m_min, m_max);
            if (wholeNumbers) v = Mathf.Round(v);
            if (v == m_value) return;
            m_value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public float value { get; set; }
        public float size { get; set; } = 0.2f;
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        public enum ContentType { Standard = 0, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit { get; set; }
        public ContentType contentType { get; set; }
        public LineType lineType { get; set; }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public bool readOnly { get; set; }
        public bool isFocused { get; private set; }
        string m_text = "";

        public string text
        {
            get { return m_text; }
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_text) return;
                m_text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }

        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { isFocused = false; }

        /// <summary>What typing ends with: focus leaves and onEndEdit fires.</summary>
        internal void EndEdit()
        {
            isFocused = false;
            onEndEdit.Invoke(m_text);
        }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }

        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
            public string text { get; set; }
            public Sprite image { get; set; }
        }

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public Text captionText { get; set; }
        List<OptionData> m_options = new List<OptionData>();
        int m_value;

        public List<OptionData> options { get { return m_options; } set { m_options = value ?? new List<OptionData>(); RefreshShownValue(); } }

        public int value
        {
            get { return m_value; }
            set
            {
                int v = m_options.Count == 0 ? 0 : Mathf.Clamp(value, 0, m_options.Count - 1);
                if (v == m_value) return;
                m_value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void AddOptions(List<string> opts) { foreach (var o in opts) m_options.Add(new OptionData(o)); RefreshShownValue(); }
        public void AddOptions(List<OptionData> opts) { m_options.AddRange(opts); RefreshShownValue(); }
        public void ClearOptions() { m_options.Clear(); m_value = 0; RefreshShownValue(); }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_value < m_options.Count ? m_options[m_value].text : "";
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        Vector2 m_pos = new Vector2(0, 1);

        public float verticalNormalizedPosition
        {
            get { return m_pos.y; }
            set { var v = Mathf.Clamp01(value); if (v != m_pos.y) { m_pos.y = v; onValueChanged.Invoke(m_pos); } }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_pos.x; }
            set { var v = Mathf.Clamp01(value); if (v != m_pos.x) { m_pos.x = v; onValueChanged.Invoke(m_pos); } }
        }

        public Vector2 normalizedPosition { get { return m_pos; } set { verticalNormalizedPosition = value.y; horizontalNormalizedPosition = value.x; } }

        public void StopMovement() { }
    }

    public class Mask : UIBehaviour { public bool showMaskGraphic { get; set; } = true; }
    public class RectMask2D : UIBehaviour { }
    public class LayoutElement : UIBehaviour
    {
        public float preferredHeight { get; set; } = -1;
        public float preferredWidth { get; set; } = -1;
    }
    public class ContentSizeFitter : UIBehaviour { }
    public class VerticalLayoutGroup : UIBehaviour { }
    public class HorizontalLayoutGroup : UIBehaviour { }
    public class GridLayoutGroup : UIBehaviour { }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
        public float scaleFactor { get; set; } = 1f;
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        public bool ignoreReversedGraphics { get; set; } = true;
    }
}
