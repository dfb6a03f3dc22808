/*
 * Builds the project sidebar. Setup registers each page with the menu controller in the order the
 * entries are added, with spacing between groups. It then adds a standalone test-mode button,
 * wires the exit button to a confirmation popup, and finally opens the location view. Each page
 * controller supplies the callback (OnMenuOpenClose or BuildPage) that the menu controller is
 * given for its entry.
 */
using System.Linq;
using SFB;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Core.Commands;
using WorldBuilder.Signals;

namespace WorldBuilder.UI
{
	/// <summary>
	///     Main controller used to manage the sidebar behavior and menus.
	/// </summary>
	public class UISideBarController : MonoBehaviour
	{
		#region InspectorVariables

		[Header("General References")]
		[SerializeField]
		[Tooltip("Reference to the UIDocument containing the UI HUD.")]
		private UIDocument m_HUDDocument;

		[SerializeField] [Tooltip("Reference to the popup system to use.")]
		private PopupSystem m_PopupSystem;

		[SerializeField] [Tooltip("Reference to the menu controller to use.")]
		private MenuController m_MenuController;

		[SerializeField] [Tooltip("Reference to the template used to visualize buttons.")]
		private VisualTreeAsset m_MenuButtonTemplate;

		[SerializeField] [Tooltip("Reference to the Icon Provider.")]
		private IconProvider m_IconProvider;

		[Header("Page References")]
		[SerializeField]
		[Tooltip("Reference to the settings controller.")]
		private UISettingsMenuController m_SettingsMenuController;
		[SerializeField]
		[Tooltip("Reference to the world view controller.")]
		private UIWorldMenuController m_WorldMenuController;
		[SerializeField]
		[Tooltip("Reference to the location manager view controller.")]
		private UILocationManagerController m_LocationManagerController;
		[SerializeField]
		[Tooltip("Reference to the asset manager view controller.")]
		private UIAssetManagerController m_AssetManagerController;

		[SerializeField] [Tooltip("Reference to the location viewer.")]
		private UILocationViewController m_LocationViewController;

        [SerializeField] [Tooltip("Reference to the signals manager.")]
        private UISignalsManagerController m_SignalsManagerController;

        [SerializeField] [Tooltip("The logic editor controller.")]
        private UILogicEditorController m_LogicEditorController;

        [Header("Page Templates")]
		[SerializeField]
		[Tooltip("Reference to the template used to visualize the location.")]
		private VisualTreeAsset m_LocationViewTemplate;
		#endregion

		#region Public Properties

		/// <summary>
		///     Reference to the sidebar's menu controller.
		/// </summary>
		public MenuController MenuController => m_MenuController;

		#endregion Public Properties

		#region Names of UXML elements

		private const string EXIT_PROJECT_BUTTON_NAME = "ExitProjectButton";
		/// <summary>
		/// Q looks the element up by this exact string, so it has to match the element name in the
		/// HUD UXML character for character.
		/// </summary>
		private const string SIDEBAR_MENU_CONTAINER_NAME = "SidbarMenuContainer";

		#endregion Names of UXML elements

		#region Public Methods and Overrides

		/// <summary>
		///     Sets up the sidebar controller.
		/// </summary>
		public void Setup()
		{
			// Settings is the first entry registered. It gets its controller's open/close callback
			// rather than a BuildPage method.
			m_MenuController.RegisterEmptyMenuItem("Settings", null, "Settings", null,
				"#SIDEBAR_SETTINGS",
				m_SettingsMenuController.OnMenuOpenClose);
			m_MenuController.AddSpace();

			var menuContainer = m_HUDDocument.rootVisualElement.Q<VisualElement>(SIDEBAR_MENU_CONTAINER_NAME);

			//TEST MODE BUTTON
			var testModeButton = CreateButton(menuContainer, "Enter Test Mode", "", "Play", "#SIDEBAR_ENTER_TEST_MODE");
			// The test-mode button is added straight to the menu container, not registered with
			// the menu controller. Each click builds a new ToggleTestModeCommand from this
			// controller and the settings controller, then runs it.
			testModeButton.clicked += () =>
			{
				new ToggleTestModeCommand(this, m_SettingsMenuController).Execute();
			};

			m_MenuController.RegisterEmptyMenuItem("WorldMenu", null, "World", null,
				"#SIDEBAR_WORLD_MENU",
				m_WorldMenuController.BuildPage);
			m_MenuController.RegisterEmptyMenuItem("LocationManager", null, "LocationManager", null,
				"#SIDEBAR_LOCATION_MANAGER",
				m_LocationManagerController.BuildPage);
			m_MenuController.RegisterEmptyMenuItem("AssetManager", null, "Assets", null,
				"#SIDEBAR_ASSET_MANAGER",
				m_AssetManagerController.BuildPage);
			m_MenuController.AddSpace(40f);
			// LocationView is the only entry registered through RegisterMenuItem. It supplies a
			// content-area name and the location view template, where the empty entries supply a
			// page-building callback.
			m_MenuController.RegisterMenuItem("LocationView", null, "Location", "#SIDEBAR_LOCATION_VIEW",
				"LocationViewContentArea",
				m_LocationViewTemplate,
				m_LocationViewController.OnMenuOpenClose);

            m_MenuController.RegisterEmptyMenuItem("SignalsManager", null, "Events", null,
                "#SIDEBAR_SIGNALS_MANAGER",
                m_SignalsManagerController.BuildPage);

            // Unlike the other empty entries, which pass null here, Logic passes the location
            // view's content-area name.
            m_MenuController.RegisterEmptyMenuItem("Logic", null, "Logic", "LocationViewContentArea", 
                "#SIDEBAR_LOGIC",
                m_LogicEditorController.BuildPage);

            m_MenuController.AddSpace();
			var exitButton = m_HUDDocument.rootVisualElement.Q<Button>(EXIT_PROJECT_BUTTON_NAME);
			exitButton.tooltip = "#SIDEBAR_EXIT";
			// ExitProjectCommand runs only from the popup's yes action, so closing the popup any
			// other way leaves the project open.
			exitButton.clicked += () =>
			{
				m_PopupSystem.ShowYesNoPopup("Quit project", "Do you really want to quit this project?\nUnsaved progress will be lost", 
										  () => new ExitProjectCommand().Execute());
			};

			// "LocationView" is registered above, so this call has to stay after the
			// registrations. The same name is also sent through a SideBarCommand.
			m_MenuController.OpenMenuItem("LocationView");
			new SideBarCommand("LocationView").Execute();
        }

		/// <summary>
		/// The name is one of the identifiers registered in Setup, for example "WorldMenu" or
		/// "Logic".
		/// </summary>
		public void OpenMenuItem(string name)
		{
			m_MenuController.OpenMenuItem(name);
        }

        /// <summary>
        /// Instantiates the button template and uses its first Button. The icon sprite is applied
        /// to the button's first child only when an icon name is given and the button has children.
        /// With a null parent the button is returned without being attached.
        /// </summary>
        private Button CreateButton(VisualElement parent, string name, string buttonLabel, string icon, string tooltip)
		{
			var element = m_MenuButtonTemplate.Instantiate();
			var newButton = element.Q<Button>();

			newButton.name = name;
			newButton.text = buttonLabel;
			newButton.tooltip = tooltip;

			if (!string.IsNullOrEmpty(icon))
			{
				if (newButton.childCount > 0)
				{
					var icons = newButton.Children();
					var visualElement = icons.First();
					if (visualElement != null) visualElement.style.backgroundImage = new StyleBackground(m_IconProvider.GetIconSpriteByName(icon));
				}
			}

			parent?.Add(newButton);

			return newButton;
		}

		#endregion Public Methods and Overrides
	}
}
