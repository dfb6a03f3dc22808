/*
 * Builds a search field's elements and wraps them in a UISearchField, which turns each text change
 * into a search event. The container factory places the row under the parent; the text field is
 * created here and added inside the row.
 */
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds search fields: a row holding the search text field.
    /// </summary>
    public class UISearchFieldFactory
    {
        private const string SEARCH_FIELD_STYLE_NAME = "search-field";
        private const string SEARCH_TEXT_FIELD_STYLE_NAME = "search-field-text-field";

        public IUISearchField CreateSearchField(UIContainerFactory containerFactory, VisualElement parent, string tooltip)
        {
            // The row and its text field both carry the tooltip, so hovering either one shows it.
            VisualElement container = containerFactory.CreateContainer(parent, ContainerStyles.HorizontalDirection, "SearchField", tooltip);
            container.AddToClassList(SEARCH_FIELD_STYLE_NAME);

            TextField textField = new TextField();
            textField.name = "SearchTextField";
            textField.tooltip = tooltip;
            textField.AddToClassList(SEARCH_TEXT_FIELD_STYLE_NAME);
            container.Add(textField);

            // The wrapper subscribes to the field's changes in its constructor, so searching needs
            // no further setup.
            return new UISearchField(container, textField);
        }
    }
}
