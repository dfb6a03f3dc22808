// Stand-in for the Unity engine's UI Toolkit dropdown (host program, not rebuilt): a choice among
// strings, shown through the format callbacks as the engine shows it.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public class DropdownField : BaseField<string>
    {
        readonly TextElement m_TextElement = new TextElement();
        Func<string, string> m_FormatSelectedValueCallback;

        public DropdownField() : this(null) { }

        public DropdownField(string label)
        {
            this.label = label;
            focusable = true;
            Add(m_TextElement);
        }

        public DropdownField(List<string> choices, int defaultIndex) : this(null)
        {
            this.choices = choices;
            index = defaultIndex;
        }

        public List<string> choices { get; set; } = new List<string>();

        /// <summary>Setting it shows the current value through it at once.</summary>
        public Func<string, string> formatSelectedValueCallback
        {
            get => m_FormatSelectedValueCallback;
            set
            {
                m_FormatSelectedValueCallback = value;
                m_TextElement.text = GetValueToDisplay();
            }
        }

        public Func<string, string> formatListItemCallback { get; set; }

        /// <summary>The shown text of the selected value.</summary>
        public string text => m_TextElement.text;

        public int index
        {
            get => choices.IndexOf(value);
            set => this.value = value >= 0 && value < choices.Count ? choices[value] : null;
        }

        public override void SetValueWithoutNotify(string newValue)
        {
            base.SetValueWithoutNotify(newValue);
            m_TextElement.text = GetValueToDisplay();
        }

        string GetValueToDisplay() => m_FormatSelectedValueCallback != null ? m_FormatSelectedValueCallback(value) : value ?? "";
    }
}
