using UnityEngine.UIElements;
using WorldBuilder.Core.Localization;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds menu pages: the title, the row of item buttons and the content area, with the
    /// element factory and localization the page uses for its items.
    /// </summary>
    public class UIMenuPageFactory
    {
        private const string MENU_PAGE_STYLE_NAME = "menu-page";
        private const string MENU_BAR_STYLE_NAME = "menu-page-bar";
        private const string CONTENT_AREA_STYLE_NAME = "menu-page-content-area";

        public IUIMenuPage CreateMenuPage(UIElementFactory elementFactory, ILocalizationSystem localizationSystem, VisualElement parent, string title)
        {
            VisualElement page = elementFactory.CreateContainer(parent, ContainerStyles.VerticalDirection, "MenuPage");
            page.AddToClassList(MENU_PAGE_STYLE_NAME);
            elementFactory.CreateLabel(page, title, LabelStyles.Header1);

            VisualElement menuBar = elementFactory.CreateContainer(page, ContainerStyles.HorizontalDirection, "MenuPageBar");
            menuBar.AddToClassList(MENU_BAR_STYLE_NAME);

            VisualElement contentArea = elementFactory.CreateContainer(page, ContainerStyles.None, "MenuPageContentArea");
            contentArea.AddToClassList(CONTENT_AREA_STYLE_NAME);
            contentArea.style.flexGrow = 1f;

            return new UIMenuPage(elementFactory, localizationSystem, menuBar, contentArea);
        }
    }
}
