using System;
using System.Collections.Generic;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds the shown list of a dropdown or context menu: a button per item and a separator
    /// for each item without a label.
    /// </summary>
    internal static class UIMenuList
    {
        private const string MENU_STYLE_NAME = "dropdown-menu";
        private const string ITEM_STYLE_NAME = "dropdown-menu-item";
        private const string SEPARATOR_STYLE_NAME = "dropdown-menu-separator";

        /// <summary>
        /// A click on an item first runs onItemChosen (which closes the menu), then the item's
        /// action with the item.
        /// </summary>
        public static VisualElement Create(string name, IEnumerable<DropdownItem> items, Action onItemChosen)
        {
            VisualElement menu = new VisualElement();
            menu.name = name;
            menu.AddToClassList(MENU_STYLE_NAME);
            menu.style.position = Position.Absolute;

            foreach (DropdownItem item in items)
            {
                if (item.Label == null)
                {
                    VisualElement separator = new VisualElement();
                    separator.AddToClassList(SEPARATOR_STYLE_NAME);
                    menu.Add(separator);
                    continue;
                }

                Button itemButton = new Button(() =>
                {
                    onItemChosen();
                    item.Action?.Invoke(item);
                });
                itemButton.text = item.Label;
                itemButton.AddToClassList(ITEM_STYLE_NAME);
                menu.Add(itemButton);
            }

            return menu;
        }

        /// <summary>
        /// The topmost ancestor, where a menu is shown above everything else.
        /// </summary>
        public static VisualElement GetRoot(VisualElement element)
        {
            while (element.parent != null)
                element = element.parent;
            return element;
        }
    }
}
