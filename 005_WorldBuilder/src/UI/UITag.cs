/*
 * Builds a tag chip as a row: a label with the tag's text, then an icon-only remove button. The
 * chip only exposes RemoveButton; the owner decides what a click removes.
 */
using UnityEngine.UIElements;
using WorldBuilder.Plugins;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A tag chip: the tag's text and a button to remove it.
    /// </summary>
    public class UITag : IUITag
    {
        private const string TAG_STYLE_NAME = "tag";
        private const string REMOVE_ICON_NAME = "Close2";

        public VisualElement Root { get; }
        public Button RemoveButton { get; }
        public string Tag { get; }

        public UITag(IReferenceProvider referenceProvider, UIButtonFactory buttonFactory, string tag)
        {
            // The text is stored as given; UITagSection trims it before making a chip.
            Tag = tag;
            Root = new VisualElement();
            Root.style.flexDirection = FlexDirection.Row;
            Root.AddToClassList(TAG_STYLE_NAME);
            Root.Add(new Label(tag));
            RemoveButton = buttonFactory.CreateButton(Root, "", ButtonStyles.IconOnly, "RemoveTag", "", referenceProvider.IconProvider.GetIconByName(REMOVE_ICON_NAME));
        }
    }
}
