using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A button that opens a menu of items. Item lists are kept by reference and read each time
    /// the menu opens, so items added to a list later still show.
    /// </summary>
    public class UIDropdownMenu : IUIDropdownMenu
    {
        private const string MENU_ELEMENT_NAME = "DropdownMenu";

        private readonly List<DropdownItem> m_Items = new List<DropdownItem>();
        private readonly List<List<DropdownItem>> m_ItemLists = new List<List<DropdownItem>>();
        private VisualElement m_Menu;
        private Vector2? m_OpeningPosition;

        public Button Button { get; }

        public UIDropdownMenu(Button button)
        {
            Button = button;
            m_ItemLists.Add(m_Items);
            Button.clicked += () =>
            {
                if (m_Menu == null)
                    Open();
                else
                    Close();
            };
        }

        public void AddMenuItemsList(List<DropdownItem> items)
        {
            m_ItemLists.Add(items);
        }

        public void AddMenuItem(string label, Action<DropdownItem> action = null)
        {
            m_Items.Add(new DropdownItem(label, action));
        }

        public void AddSeparator()
        {
            m_Items.Add(new DropdownItem(null));
        }

        /// <summary>
        /// Where the menu opens, in the coordinates of the button's root; without one it opens
        /// at the button.
        /// </summary>
        public void SetOpeningPosition(Vector2 position)
        {
            m_OpeningPosition = position;
        }

        private void Open()
        {
            m_Menu = UIMenuList.Create(MENU_ELEMENT_NAME, m_ItemLists.SelectMany(list => list).ToList(), Close);
            Vector2 position = m_OpeningPosition ?? Button.worldBound.position + new Vector2(0f, Button.worldBound.height);
            m_Menu.style.left = position.x;
            m_Menu.style.top = position.y;
            UIMenuList.GetRoot(Button).Add(m_Menu);
        }

        private void Close()
        {
            m_Menu?.RemoveFromHierarchy();
            m_Menu = null;
        }
    }
}
