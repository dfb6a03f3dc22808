using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins.UI;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Hosts the settings menu and routes each menu item to its page controller's BuildPage.
    /// </summary>
    public class UISettingsMenuController : MonoBehaviour, IMenu
    {
        [Header("General References"), SerializeField] private UIElementFactory m_ElementFactory;

        [Header("Page References")]
        [SerializeField] private UISettingsThemesPageController m_ThemesPageController;
        [SerializeField] private UISettingsToolsPageController m_ToolsPageController;

        private IUIMenuPage m_SettingsMenu;

        /// <summary>
        /// The menu is built the first time the page opens, with Themes open; later opens keep the
        /// open item.
        /// </summary>
        public void OnMenuOpenClose(bool open, VisualElement pageRoot)
        {
            if (!open || m_SettingsMenu != null)
            {
                return;
            }

            m_SettingsMenu = m_ElementFactory.CreateMenuPage(pageRoot, "Settings");
            m_SettingsMenu.RegisterMenuItemLocalized("Themes", "THEMES_SETTINGS_PAGE_TITLE", "#SETTINGS_MENU_THEMES", m_ThemesPageController.BuildPage);
            m_SettingsMenu.RegisterMenuItemLocalized("Tools", "TOOLS_SETTINGS_PAGE_TITLE", "#SETTINGS_MENU_TOOLS", m_ToolsPageController.BuildPage);
            m_SettingsMenu.OpenMenuItem("Themes");
        }

        /// <summary>
        /// Opens the named settings page; the settings page must have been opened once.
        /// </summary>
        public void OpenMenuItem(string name)
        {
            m_SettingsMenu.OpenMenuItem(name);
        }
    }
}
