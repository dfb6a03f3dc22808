// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a field choosing one of
// its choices; a click opens the list of choices over the panel, and a click on one chooses it.
using System;
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public class DropdownField : BaseField<string>
    {
        readonly TextElement m_Shown = new TextElement();
        VisualElement m_Menu;

        public DropdownField(string label) : base(label, new VisualElement())
        {
            visualInput.Add(m_Shown);
        }

        public List<string> choices { get; set; } = new List<string>();

        public Func<string, string> formatSelectedValueCallback { get; set; }
        public Func<string, string> formatListItemCallback { get; set; }

        /// <summary>The place of the value among the choices, -1 when it is none of them.</summary>
        public int index
        {
            get => choices?.IndexOf(value) ?? -1;
            set => this.value = choices != null && value >= 0 && value < choices.Count ? choices[value] : null;
        }

        public override void SetValueWithoutNotify(string newValue)
        {
            base.SetValueWithoutNotify(newValue);
            m_Shown.text = (formatSelectedValueCallback != null ? formatSelectedValueCallback(newValue) : newValue) ?? "";
        }

        protected override void ExecuteDefaultAction(EventBase evt)
        {
            if (!(evt is ClickEvent) || !enabledInHierarchy)
                return;
            evt.StopPropagation();
            if (m_Menu != null)
            {
                m_Menu.RemoveFromHierarchy();
                m_Menu = null;
                return;
            }
            VisualElement root = this;
            while (root.parent != null)
                root = root.parent;
            m_Menu = new VisualElement { name = "DropdownFieldMenu" };
            foreach (string choice in choices)
            {
                m_Menu.Add(new Button(() =>
                {
                    m_Menu.RemoveFromHierarchy();
                    m_Menu = null;
                    value = choice;
                }) { text = formatListItemCallback != null ? formatListItemCallback(choice) : choice });
            }
            root.Add(m_Menu);
        }
    }
}
