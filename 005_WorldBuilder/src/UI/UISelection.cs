/*
 * Keeps button entries under a root element and tracks which of them are selected. Each Add
 * creates a button through CreateEntry, and that button's click handler calls SetSelected or
 * Deselect for its entry. Unless multi-selection is on, SetSelected first deselects the other
 * entries; it then styles the entry and calls its select callback. Select and SelectNoNotify
 * differ only in whether callbacks run, including the deselect callbacks of the entries they
 * replace.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Buttons of which one is selected, or several in a multi-selection. A click on an
    /// unselected entry selects it (in a single selection deselecting the one selected before); a
    /// click on a selected entry deselects it when the entry allows self-deselection.
    /// </summary>
    public class UISelection : IUISelection, IUIMultiSelection
    {
        private const string ICON_STYLE_NAME = "selection-entry-icon";
        private const string SELECTED_STYLE_NAME = "selection-entry--selected";

        /// <summary>
        /// State for one button: its callbacks, plus the flag that SetSelected and Deselect keep in
        /// step with the selected style class.
        /// </summary>
        private class Entry
        {
            public Button Button;
            public Action OnSelect;
            public Action OnDeselect;
            public bool SelfDeselectionEnabled;
            public bool IsSelected;
        }

        /// <summary>
        /// The list order gives the index used by Select, SelectNoNotify and IsSelectedByIndex.
        /// </summary>
        private readonly List<Entry> m_Entries = new List<Entry>();
        private readonly bool m_IsMultiSelection;
        private readonly string m_EntryStyleName;

        public VisualElement Root { get; }

        public UISelection(VisualElement root, bool isMultiSelection, string entryStyleName)
        {
            Root = root;
            m_IsMultiSelection = isMultiSelection;
            m_EntryStyleName = entryStyleName;
        }

        public void Add(string label, Action onSelect, Action onDeselect = null, bool selfDeselectionEnabled = true)
        {
            Button button = CreateEntry(onSelect, onDeselect, selfDeselectionEnabled);
            button.text = label;
        }

        /// <summary>
        /// Icon entries always allow self-deselection. The icon is a child element with the icon
        /// style class, and the tooltip takes the place of a label.
        /// </summary>
        public void Add(string tooltip, Texture2D icon, Action onSelect, Action onDeselect = null)
        {
            Button button = CreateEntry(onSelect, onDeselect, true);
            button.tooltip = tooltip;
            VisualElement iconElement = new VisualElement();
            iconElement.AddToClassList(ICON_STYLE_NAME);
            iconElement.style.backgroundImage = icon;
            button.Add(iconElement);
        }

        public void Select(int index)
        {
            SetSelected(index, true);
        }

        public void SelectNoNotify(int index)
        {
            SetSelected(index, false);
        }

        /// <summary>
        /// Removes the buttons and forgets the entries without calling any deselect callback.
        /// </summary>
        public void Clear()
        {
            foreach (Entry entry in m_Entries)
                entry.Button.RemoveFromHierarchy();
            m_Entries.Clear();
        }

        /// <summary>
        /// Throws for an index outside the list, whereas Select ignores such an index.
        /// </summary>
        public bool IsSelectedByIndex(int index)
        {
            return m_Entries[index].IsSelected;
        }

        private Button CreateEntry(Action onSelect, Action onDeselect, bool selfDeselectionEnabled)
        {
            Entry entry = new Entry { Button = new Button(), OnSelect = onSelect, OnDeselect = onDeselect, SelfDeselectionEnabled = selfDeselectionEnabled };
            entry.Button.AddToClassList(m_EntryStyleName);
            // The index is captured when the entry is created. It matches the entry's position
            // because entries are only appended and Clear removes all of them.
            int index = m_Entries.Count;
            entry.Button.clicked += () =>
            {
                if (!entry.IsSelected)
                    SetSelected(index, true);
                else if (entry.SelfDeselectionEnabled)
                    Deselect(entry, true);
            };
            m_Entries.Add(entry);
            Root.Add(entry.Button);
            return entry.Button;
        }

        private void SetSelected(int index, bool notify)
        {
            // Out-of-range indices, including any index after Clear, are ignored.
            if (index < 0 || index >= m_Entries.Count)
                return;
            Entry selected = m_Entries[index];
            if (!m_IsMultiSelection)
            {
                foreach (Entry entry in m_Entries)
                {
                    if (entry != selected && entry.IsSelected)
                        Deselect(entry, notify);
                }
            }
            // Selecting an entry that is already selected re-adds the class but does not call
            // OnSelect again. For example, calling Select(2) twice calls entry 2's OnSelect once.
            bool wasSelected = selected.IsSelected;
            selected.IsSelected = true;
            selected.Button.AddToClassList(SELECTED_STYLE_NAME);
            if (notify && !wasSelected)
                selected.OnSelect?.Invoke();
        }

        private void Deselect(Entry entry, bool notify)
        {
            entry.IsSelected = false;
            entry.Button.RemoveFromClassList(SELECTED_STYLE_NAME);
            // SelectNoNotify passes false here, so the entries it replaces are deselected
            // silently.
            if (notify)
                entry.OnDeselect?.Invoke();
        }
    }
}
