/*
 * Builds the top tool bar: a localized dropdown menu whose items toggle the location object list,
 * the skybox selector and the sun settings editor, then the object manipulation tools and the
 * logic simulation controls, separated by horizontal spacers. Elements are appended to the named
 * ToolBar element in call order, so that order is their order in the bar.
 */
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    public class UITopToolBar : MonoBehaviour
    {
        [SerializeField]
        private UIDocument m_Document = null;
        [SerializeField]
        private UIElementFactory m_ElementFactory = null;
        [SerializeField]
        private UIObjectManipulatorTools m_ObjectManipulatorTools = null;
        [SerializeField]
        private UILogicSimulationController m_LogicSimulationController = null;
        [SerializeField]
        private UILocationViewObjectHierarchyController m_ObjectHierachyController = null;
        [SerializeField]
        private UISkyboxSelector m_SkyboxSelector = null;
        [SerializeField]
        private UISunDataEditor m_SunDataEditor = null;

        private const string TOOL_BAR_PANEL_NAME = "ToolBar";

        /// <summary>
        /// Has no setup guard; the location view controller calls it only during its first-open
        /// setup.
        /// </summary>
        public void Setup()
        {
            VisualElement topToolBar = m_Document.rootVisualElement.Q<VisualElement>(TOOL_BAR_PANEL_NAME);

            IUIDropdownMenu editDropdownMenu = m_ElementFactory.CreateDropdownMenuLocalized(
                topToolBar,
                "LOCATION_VIEW_TOP_TOOLBAR_DROPDOWN_MENU",
                ButtonStyles.DropdownMenu,
                ""
                ,
                "#LOCATION_VIEW_TOP_TOOLBAR_DROPDOWN_MENU"
            );

            // The item calls ToggleVisibility, which shows or hides the object list panel and
            // refreshes the tree when shown.
            editDropdownMenu.AddMenuItem("Toggle location object list", _ =>
                {
                    m_ObjectHierachyController.ToggleVisibility();
                }
            );

            editDropdownMenu.AddSeparator();

            // The skybox and sun items each hide the other panel after toggling their own, so
            // these items never leave both open at once.
            editDropdownMenu.AddMenuItem("Change Skybox", _ =>
                {
                    m_SkyboxSelector.ToggleVisibility();
                    m_SunDataEditor.Hide();
                }
            );
            editDropdownMenu.AddMenuItem("Edit Sun Settings", _ =>
                {
                    m_SunDataEditor.ToggleVisibility();
                    m_SkyboxSelector.Hide();
                }
            );

            // Added with no action attached.
            editDropdownMenu.AddMenuItem("Change location ambient audio");

            // Spacers separate the groups; the one of width 20 sits between the manipulation tools
            // and the logic simulation controls.
            m_ElementFactory.CreateSpaceHorizontal(topToolBar);
            m_ObjectManipulatorTools.Setup(topToolBar);
            m_ElementFactory.CreateSpaceHorizontal(topToolBar, 20f);
            m_LogicSimulationController.Setup(topToolBar);
            m_ElementFactory.CreateSpaceHorizontal(topToolBar, 0);
        }
    }
}
