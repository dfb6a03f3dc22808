using System;
using System.Collections.Generic;
using UnityEngine.UIElements;
using WorldBuilder.Core.Localization;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A page with a title, a row of menu item buttons and a content area. Each item has a page
    /// root of its own in the content area, shown while the item is open; at most one item is
    /// open.
    /// </summary>
    public class UIMenuPage : IUIMenuPage
    {
        private const string SELECTED_ITEM_STYLE_NAME = "menu-page-item--selected";
        private const string ITEM_PAGE_STYLE_NAME = "menu-page-content";

        private class MenuItem
        {
            public Button Button;
            public VisualElement PageRoot;
            public Action<bool, VisualElement> BuildPage;
        }

        private readonly UIElementFactory m_ElementFactory;
        private readonly ILocalizationSystem m_LocalizationSystem;
        private readonly VisualElement m_MenuBar;
        private readonly VisualElement m_ContentArea;
        private readonly Dictionary<string, MenuItem> m_Items = new Dictionary<string, MenuItem>();
        private MenuItem m_OpenItem;

        public UIMenuPage(UIElementFactory elementFactory, ILocalizationSystem localizationSystem, VisualElement menuBar, VisualElement contentArea)
        {
            m_ElementFactory = elementFactory;
            m_LocalizationSystem = localizationSystem;
            m_MenuBar = menuBar;
            m_ContentArea = contentArea;
        }

        public void RegisterMenuItemLocalized(string name, string labelKey, string tooltipKey, Action<bool, VisualElement> buildPage)
        {
            MenuItem item = new MenuItem { BuildPage = buildPage };
            item.Button = m_ElementFactory.CreateButton(m_MenuBar, m_LocalizationSystem.Localize(labelKey), ButtonStyles.None, name, m_LocalizationSystem.Localize(tooltipKey));
            item.Button.clicked += () => OpenMenuItem(name);
            item.PageRoot = m_ElementFactory.CreateContainer(m_ContentArea, ContainerStyles.None, name + "Page");
            item.PageRoot.AddToClassList(ITEM_PAGE_STYLE_NAME);
            item.PageRoot.style.display = DisplayStyle.None;
            m_Items[name] = item;
        }

        /// <summary>
        /// Closes the open item, if it is another one, then opens the named item, building its
        /// page again when it was open already. An unknown name changes nothing.
        /// </summary>
        public void OpenMenuItem(string name)
        {
            if (!m_Items.TryGetValue(name, out MenuItem item))
                return;

            if (m_OpenItem != null && m_OpenItem != item)
            {
                MenuItem closed = m_OpenItem;
                closed.PageRoot.style.display = DisplayStyle.None;
                closed.Button.RemoveFromClassList(SELECTED_ITEM_STYLE_NAME);
                closed.BuildPage?.Invoke(false, closed.PageRoot);
            }

            m_OpenItem = item;
            item.PageRoot.style.display = DisplayStyle.Flex;
            item.Button.AddToClassList(SELECTED_ITEM_STYLE_NAME);
            item.BuildPage?.Invoke(true, item.PageRoot);
        }
    }
}
