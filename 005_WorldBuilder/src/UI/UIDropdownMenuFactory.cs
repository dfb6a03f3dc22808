using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds dropdown menus on a new button or on a button already placed.
    /// </summary>
    public class UIDropdownMenuFactory
    {
        public IUIDropdownMenu CreateDropdownMenu(UIButtonFactory buttonFactory, VisualElement parent, string labelText, ButtonStyles buttonStyle, string name, string tooltip)
        {
            Button button = buttonFactory.CreateButton(parent, labelText, buttonStyle, name, tooltip);
            return new UIDropdownMenu(button);
        }

        public IUIDropdownMenu CreateDropdownMenu(Button button)
        {
            return new UIDropdownMenu(button);
        }
    }
}
