/*
 * A tile keeps its own selected flag and, when given a group, adds itself to the group's shared
 * entry list. SetSelected(true) clears the group's other entries before styling this one, so a
 * group holds at most one selected tile. The constructor applies the initial state through the
 * same path, so a tile created as selected deselects the group's earlier selection.
 */
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A tile that a click selects or deselects. While selected it shows its selected label;
    /// selecting it deselects the other entries of its group.
    /// </summary>
    public class UISelectionEntry : IUISelectionEntry
    {
        private const string SELECTED_STYLE_NAME = "selection-entry--selected";

        private readonly Label m_SelectedLabel;
        private readonly UISelectionGroup m_Group;
        private readonly bool m_SelfDeselectionEnabled;

        public VisualElement Root { get; }
        public Button Button { get; }
        public bool IsSelected { get; private set; }

        public UISelectionEntry(VisualElement root, Button button, Label selectedLabel, bool isSelected, UISelectionGroup group, bool selfDeselectionEnabled)
        {
            Root = root;
            Button = button;
            m_SelectedLabel = selectedLabel;
            m_Group = group;
            m_SelfDeselectionEnabled = selfDeselectionEnabled;
            m_Group?.Entries.Add(this);

            Button.clicked += () =>
            {
                // A click deselects a selected tile only when self-deselection is on and no group
                // requires a selection. A tile without a group follows the flag alone.
                if (!IsSelected)
                    SetSelected(true);
                else if (m_SelfDeselectionEnabled && !(m_Group != null && m_Group.IsSelectionRequired))
                    SetSelected(false);
            };
            SetSelected(isSelected);
        }

        public void SetSelected(bool isSelected)
        {
            // Deselecting never touches other entries, so SetSelected(false) can leave a group
            // with none selected.
            if (isSelected && m_Group != null)
            {
                foreach (UISelectionEntry entry in m_Group.Entries)
                {
                    if (entry != this && entry.IsSelected)
                        entry.SetSelected(false);
                }
            }
            IsSelected = isSelected;
            Root.EnableInClassList(SELECTED_STYLE_NAME, isSelected);
            // The selected label is hidden rather than removed, so it keeps its place in the tile.
            m_SelectedLabel.style.display = isSelected ? DisplayStyle.Flex : DisplayStyle.None;
        }
    }
}
