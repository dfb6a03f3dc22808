/*
 * Holds a list of entries and reacts to every mouse press on the root. It closes any open menu
 * and, on a right press, builds a fresh menu from the list at the press point. Entries added while
 * a menu is open appear the next time it opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A menu that opens where its root element is right-clicked; a left click on the root
    /// outside the menu closes it.
    /// </summary>
    public class UIContextMenu : IUIContextMenu
    {
        private const string MENU_ELEMENT_NAME = "ContextMenu";
        private const int RIGHT_MOUSE_BUTTON = 1;

        private readonly VisualElement m_Root;
        /// <summary>
        /// Entries are kept here and turned into a new menu element on every open.
        /// </summary>
        private readonly List<DropdownItem> m_Items = new List<DropdownItem>();
        private VisualElement m_Menu;

        public UIContextMenu(VisualElement root)
        {
            m_Root = root;
            m_Root.RegisterCallback<MouseDownEvent>(evt =>
            {
                // A press on the open menu or its children returns early, so the menu's own
                // entries can handle it.
                if (m_Menu != null && m_Menu.Contains(evt.target))
                    return;
                // Closing before opening keeps at most one menu. A right press somewhere else
                // moves the menu to the new point.
                Close();
                if (evt.button == RIGHT_MOUSE_BUTTON)
                    Open(evt.mousePosition.x, evt.mousePosition.y);
            });
        }

        public void AddMenuItem(string label, Action<DropdownItem> action = null)
        {
            m_Items.Add(new DropdownItem(label, action));
        }

        public void AddSeparator()
        {
            // A separator is stored as an entry with a null label.
            m_Items.Add(new DropdownItem(null));
        }

        private void Open(float x, float y)
        {
            // Close is passed to the menu list, so it can remove the menu through the same path.
            m_Menu = UIMenuList.Create(MENU_ELEMENT_NAME, m_Items, Close);
            m_Menu.style.left = x;
            m_Menu.style.top = y;
            m_Root.Add(m_Menu);
        }

        private void Close()
        {
            m_Menu?.RemoveFromHierarchy();
            m_Menu = null;
        }
    }
}
