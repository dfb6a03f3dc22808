/*
 * Builds the World menu once, registering the multiuser, export, publishing target and publishing
 * pages with each page's BuildPage as its handler, and opens Export the first time. Later opens
 * reuse the existing menu and switch to Publishing instead of rebuilding it.
 */
using WorldBuilder.Core.Commands;
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
	public class UIWorldMenuController : MonoBehaviour
	{
		[Header("General References"),SerializeField] private UIElementFactory m_ElementFactory;
		
		[Header("Page References")]
		[SerializeField] private UIMultiuserPageController m_MultiuserPageController;
		[SerializeField] private UIExportPageController m_ExportPageController;
		[SerializeField] private UIPublishingTargetsPageController m_PublishingTargetsPageController;
		[SerializeField] private UIPublishingPageController m_PublishingPageController;

		private IUIMenuPage m_WorldMenu;

		public void BuildPage(bool open, VisualElement pageRoot)
		{
			// Runs before the early return, so the create-target window is hidden whenever this
			// page closes and shown again when it opens.
			m_PublishingTargetsPageController.ChangeVisibilityCreateTargetWindow(open);
			
			// hide subpage if necessary
			if (!open)
			{
				return;
			}
			
			// The menu is created only once; later opens keep its pages and state.
			if (m_WorldMenu != null)
			{
				m_WorldMenu.OpenMenuItem("Publishing");
				return;
			}

			pageRoot.Clear();
			
			// create menu page and menu entries
			m_WorldMenu = m_ElementFactory.CreateMenuPage(pageRoot, "World");

			m_WorldMenu.RegisterMenuItemLocalized("Multiuser", "WORLD_MENU_MULTIUSER_LABEL", "#WORLD_MENU_MULTIUSER", m_MultiuserPageController.BuildPage);
			m_WorldMenu.RegisterMenuItemLocalized("Export", "WORLD_MENU_EXPORT", "#WORLD_MENU_EXPORT", m_ExportPageController.BuildPage);
			m_WorldMenu.RegisterMenuItemLocalized("Publishing Target", "WORLD_MENU_PUBLISHING_TARGET", "#WORLD_MENU_PUBLISHING_TARGET", m_PublishingTargetsPageController.BuildPage);
			m_WorldMenu.RegisterMenuItemLocalized("Publishing", "WORLD_MENU_PUBLISHING", "#WORLD_MENU_PUBLISHING", m_PublishingPageController.BuildPage);

			// open "Export" by default
			m_WorldMenu.OpenMenuItem("Export");
		}
	}
}
