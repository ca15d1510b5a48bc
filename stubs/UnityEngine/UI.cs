// Stand-in for UnityEngine.UI (the engine is not on this machine): Graphic/Image/Text, Selectable/
// Button/Slider/InputField/Dropdown, ScrollRect, CanvasScaler, GraphicRaycaster, and the
// text measurement (TextGenerator) they use. No drawing: the state is kept for the code to read.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>Carries what the layout needs: the font size and the width to wrap at.</summary>
    public struct TextGenerationSettings
    {
        public int fontSize;
        public Vector2 generationExtents;
    }

    public class TextGenerator
    {
        /// <summary>Lines × line height (fontSize × 1.2): explicit line breaks, plus wrapping once a
        /// line holds more than width / fontSize characters.</summary>
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            int size = settings.fontSize;
            // Unity measures wrapped text with the font's glyph widths. This stub treats every
            // character as fontSize wide, so its heights only approximate the real ones.
            int perLine = settings.generationExtents.x <= 0 ? int.MaxValue : Math.Max(1, (int)(settings.generationExtents.x / size));
            int lines = 0;
            foreach (var line in (str ?? "").Replace("\r\n", "\n").Split('\n'))
                lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
            return lines * size * 1.2f;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        /// <summary>
        /// In this stub the size is read-only and fixed at 14, while Unity's Text.fontSize can be
        /// set.
        /// </summary>
        public int fontSize { get; } = 14;

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings { fontSize = fontSize, generationExtents = extents };
        }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        internal void Press()
        {
            try { onClick.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged { get; } = new SliderEvent();
        float m_max = 1f, m_value;

        public float maxValue { get { return m_max; } set { m_max = value; Set(m_value); } }
        public float value { get { return m_value; } set { Set(value); } }

        void Set(float v)
        {
            // In this stub the lower bound is always 0, while Unity's Slider clamps to a settable
            // minValue.
            v = Mathf.Clamp(v, 0f, m_max);
            if (v == m_value) return;
            m_value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();
        string m_text = "";

        public string text
        {
            get { return m_text; }
            set
            {
                var v = value ?? "";
                if (v == m_text) return;
                m_text = v;
                onValueChanged.Invoke(v);
            }
        }

        /// <summary>Focus is not kept: nothing here reads it.</summary>
        public void ActivateInputField() { }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }

        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }

        public DropdownEvent onValueChanged { get; } = new DropdownEvent();
        public List<OptionData> options { get; set; } = new List<OptionData>();
        int m_value;

        public int value
        {
            get { return m_value; }
            set
            {
                int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (v == m_value) return;
                m_value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        float m_vertical = 1f;

        public float verticalNormalizedPosition { get { return m_vertical; } set { m_vertical = Mathf.Clamp01(value); } }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }

        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    }

    public class GraphicRaycaster : UIBehaviour { }
}
