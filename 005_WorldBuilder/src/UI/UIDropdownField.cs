/*
 * Keeps the entries in a list and builds the pop-up list anew on each open, so entries added while
 * it is closed show the next time it opens. The button's click handler toggles the list, and
 * m_List is the only record of whether it is open. Choosing an entry closes the list first, then
 * updates the button text, runs the entry's own action and finally the shared selected callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A button showing the selected entry; a click opens the list of entries (above the button
    /// when it is a drop-up), and choosing an entry shows it, runs its action and then the
    /// dropdown's selected callback.
    /// </summary>
    public class UIDropdownField : IUIDropdownField
    {
        private const string LIST_ELEMENT_NAME = "DropdownFieldList";
        private const string LIST_STYLE_NAME = "dropdown-field-list";
        private const string DROPUP_LIST_STYLE_NAME = "dropdown-field-list--dropup";
        private const string ENTRY_STYLE_NAME = "dropdown-field-entry";
        private const string ENTRY_ICON_STYLE_NAME = "dropdown-field-entry-icon";

        /// <summary>
        /// Label is shown on the entry and, once chosen, on the button; Icon and OnSelected may be
        /// null.
        /// </summary>
        private class Entry
        {
            public string Label;
            public Texture2D Icon;
            public Action OnSelected;
        }

        private readonly List<Entry> m_Entries = new List<Entry>();
        private readonly Action m_SelectedCallback;
        private readonly bool m_IsDropup;
        private readonly UIDocument m_Document;
        private readonly Button m_Button;
        /// <summary>
        /// Null while the list is closed; the click handler, OpenList and CloseList all rely on
        /// that.
        /// </summary>
        private VisualElement m_List;

        public VisualElement Root { get; }

        /// <summary>
        /// The list opens in the document's root, or in the button's topmost ancestor without a
        /// document.
        /// </summary>
        public UIDropdownField(VisualElement root, Button button, Action selectedCallback, bool isDropup, UIDocument document)
        {
            Root = root;
            m_Button = button;
            m_SelectedCallback = selectedCallback;
            m_IsDropup = isDropup;
            m_Document = document;
            m_Button.clicked += () =>
            {
                if (m_List == null)
                    OpenList();
                else
                    CloseList();
            };
        }

        /// <summary>
        /// isSelected only sets the button text, so when several entries are added as selected the
        /// last one wins; a list already open gets the entry only after it is reopened.
        /// </summary>
        public void AddEntry(string label, bool isSelected, Texture2D icon, Action onSelected)
        {
            m_Entries.Add(new Entry { Label = label, Icon = icon, OnSelected = onSelected });
            if (isSelected)
                m_Button.text = label;
        }

        private void OpenList()
        {
            m_List = new VisualElement();
            m_List.name = LIST_ELEMENT_NAME;
            m_List.AddToClassList(LIST_STYLE_NAME);
            if (m_IsDropup)
                m_List.AddToClassList(DROPUP_LIST_STYLE_NAME);
            // Absolute position takes the list out of the flex layout, so opening it does not push
            // the root's other elements aside.
            m_List.style.position = Position.Absolute;

            foreach (Entry entry in m_Entries)
            {
                // Each foreach iteration has its own entry variable, so each button's lambda
                // chooses its own entry.
                Button entryButton = new Button(() => Choose(entry));
                entryButton.text = entry.Label;
                entryButton.AddToClassList(ENTRY_STYLE_NAME);
                if (entry.Icon != null)
                {
                    VisualElement icon = new VisualElement();
                    icon.AddToClassList(ENTRY_ICON_STYLE_NAME);
                    icon.style.backgroundImage = entry.Icon;
                    entryButton.Add(icon);
                }
                m_List.Add(entryButton);
            }

            (m_Document != null ? m_Document.rootVisualElement : UIMenuList.GetRoot(m_Button)).Add(m_List);
        }

        private void CloseList()
        {
            // The null check lets CloseList run when nothing is open.
            m_List?.RemoveFromHierarchy();
            m_List = null;
        }

        private void Choose(Entry entry)
        {
            // Closing comes first, so the list is gone before either action runs.
            CloseList();
            m_Button.text = entry.Label;
            entry.OnSelected?.Invoke();
            m_SelectedCallback?.Invoke();
        }
    }
}
