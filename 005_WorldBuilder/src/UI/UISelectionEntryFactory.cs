using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds selection tiles (a button showing a texture and a caption, with a label shown while
    /// selected) and the groups that link them.
    /// </summary>
    public class UISelectionEntryFactory
    {
        private const string ENTRY_STYLE_NAME = "selection-entry";
        private const string SELECTED_LABEL_STYLE_NAME = "selection-entry-selected-label";

        /// <summary>
        /// name is the tile's caption and name; a group given as selectionGroup must come from
        /// CreateSelectionGroup.
        /// </summary>
        public IUISelectionEntry CreateSelectionEntry(UIContainerFactory containerFactory, UIUtilityFactory utilityFactory, UIButtonFactory buttonFactory, VisualElement parent, Texture2D texture, bool isSelected, ButtonStyles styles, string name, string selectedLabelText, IUISelectionGroup selectionGroup, bool selfDeselectionEnabled, string subCaption)
        {
            VisualElement root = containerFactory.CreateContainer(parent, ContainerStyles.VerticalDirection, name);
            root.AddToClassList(ENTRY_STYLE_NAME);
            Button button = buttonFactory.CreateButton(root, name, styles, "", "", texture, null, subCaption);
            utilityFactory.CreateSpaceVertical(root);
            Label selectedLabel = new Label(selectedLabelText);
            selectedLabel.AddToClassList(SELECTED_LABEL_STYLE_NAME);
            root.Add(selectedLabel);

            return new UISelectionEntry(root, button, selectedLabel, isSelected, (UISelectionGroup)selectionGroup, selfDeselectionEnabled);
        }

        public IUISelectionGroup CreateSelectionGroup(bool isSelectionRequired)
        {
            return new UISelectionGroup(isSelectionRequired);
        }
    }
}
