using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins.UI;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The side bar's menu: a button per registered item in the menu container, in registration
    /// order, and a page root per item in its content area, shown while the item is open. Opening
    /// an item closes the open one; each change calls the item's callback with the open state and
    /// the page root.
    /// </summary>
    public class MenuController : MonoBehaviour, IMenu
    {
        #region Const Fields
        public const string MENU_CONTAINER_NAME = "SidbarMenuContainer";
        public const string DEFAULT_CONTENT_AREA_NAME = "MenuContentArea";
        private const string MENU_BUTTON_STYLE_NAME = "sidebar-menu-button";
        private const string MENU_BUTTON_ICON_STYLE_NAME = "sidebar-menu-button-icon";
        private const string SELECTED_MENU_BUTTON_STYLE_NAME = "sidebar-menu-button--selected";
        #endregion

        #region Serialized Fields
        [SerializeField] private UIDocument m_Document;
        #endregion

        #region Fields
        private class MenuItem
        {
            public Button Button;
            public VisualElement PageRoot;
            public Action<bool, VisualElement> OnOpenClose;
        }

        private readonly Dictionary<string, MenuItem> m_Items = new Dictionary<string, MenuItem>();
        private readonly UIUtilityFactory m_UtilityFactory = new UIUtilityFactory();
        private MenuItem m_OpenItem;
        #endregion

        #region Methods - Public
        /// <summary>
        /// An item whose page root is an empty element in the named content area, or in the
        /// default one when contentAreaName is null.
        /// </summary>
        public void RegisterEmptyMenuItem(string name, Sprite icon, string label, string contentAreaName, string tooltipKey, Action<bool, VisualElement> onOpenClose)
        {
            VisualElement pageRoot = new VisualElement();
            pageRoot.name = name + "Page";
            RegisterItem(name, icon, label, tooltipKey, contentAreaName, pageRoot, onOpenClose);
        }

        /// <summary>
        /// An item whose page root is the template's view, in the named content area.
        /// </summary>
        public void RegisterMenuItem(string name, Sprite icon, string label, string tooltipKey, string contentAreaName, VisualTreeAsset template, Action<bool, VisualElement> onOpenClose)
        {
            TemplateContainer pageRoot = template.Instantiate();
            pageRoot.name = name + "Page";
            RegisterItem(name, icon, label, tooltipKey, contentAreaName, pageRoot, onOpenClose);
        }

        /// <summary>
        /// A gap in the menu: of the given height, or growing when the height is zero.
        /// </summary>
        public void AddSpace(float height = 0f)
        {
            m_UtilityFactory.CreateSpaceVertical(MenuContainer, height);
        }

        /// <summary>
        /// Closes the open item, if it is another one, and opens the named one; an unknown name
        /// changes nothing.
        /// </summary>
        public void OpenMenuItem(string name)
        {
            if (!m_Items.TryGetValue(name, out MenuItem item))
                return;

            if (m_OpenItem != null && m_OpenItem != item)
            {
                MenuItem closed = m_OpenItem;
                closed.PageRoot.style.display = DisplayStyle.None;
                closed.Button.RemoveFromClassList(SELECTED_MENU_BUTTON_STYLE_NAME);
                closed.OnOpenClose?.Invoke(false, closed.PageRoot);
            }

            m_OpenItem = item;
            item.PageRoot.style.display = DisplayStyle.Flex;
            item.Button.AddToClassList(SELECTED_MENU_BUTTON_STYLE_NAME);
            item.OnOpenClose?.Invoke(true, item.PageRoot);
        }
        #endregion

        #region Methods - Private
        private VisualElement MenuContainer => m_Document.rootVisualElement.Q(MENU_CONTAINER_NAME);

        private void RegisterItem(string name, Sprite icon, string label, string tooltipKey, string contentAreaName, VisualElement pageRoot, Action<bool, VisualElement> onOpenClose)
        {
            Button button = new Button(() => OpenMenuItem(name));
            button.name = name + "MenuButton";
            button.text = label;
            button.tooltip = tooltipKey;
            button.AddToClassList(MENU_BUTTON_STYLE_NAME);
            if (icon != null)
            {
                VisualElement iconElement = new VisualElement();
                iconElement.AddToClassList(MENU_BUTTON_ICON_STYLE_NAME);
                iconElement.style.backgroundImage = new StyleBackground(icon);
                button.Add(iconElement);
            }
            MenuContainer.Add(button);

            pageRoot.style.display = DisplayStyle.None;
            m_Document.rootVisualElement.Q(contentAreaName ?? DEFAULT_CONTENT_AREA_NAME).Add(pageRoot);

            m_Items[name] = new MenuItem { Button = button, PageRoot = pageRoot, OnOpenClose = onOpenClose };
        }
        #endregion
    }
}
