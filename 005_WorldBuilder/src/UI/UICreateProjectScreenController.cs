/*
 * Drives a screen built in a UIDocument. Start hides the screen, creates the template selection
 * and wires the folder browser, Create and Cancel buttons. Show refills the templates and resets
 * the fields each time it runs. Picking a template stores it in m_SelectedTemplate, and
 * CreateProject passes it to ProjectManager with the typed name and folder. Leaving the screen
 * hides its root and shows the projects hub, which is told to refresh its selection only after a
 * project was made. Show uses the selection that Start creates, so Start must have run first.
 */
using System.IO;
using SFB;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using WorldBuilder.Plugins;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The screen that creates a project: a template from the project templates, a name and the
    /// folder the project folder goes into. Creating or cancelling returns to the projects hub.
    /// </summary>
    public class UICreateProjectScreenController : MonoBehaviour, IUICreateProjectScreenController
    {
        #region Const Fields
        private const string TEMPLATES_LIST_CONTAINER_NAME = "TemplatesListContainer";
        private const string TEMPLATE_DESCRIPTION_LABEL_NAME = "TemplateDescriptionLabel";
        private const string PROJECT_NAME_TEXT_FIELD_NAME = "NewProjectNameTextField";
        private const string PROJECT_FOLDER_TEXT_FIELD_NAME = "NewProjectFolderTextField";
        private const string CHOOSE_FOLDER_BUTTON_NAME = "ChooseFolderButton";
        private const string CREATE_BUTTON_NAME = "CreateButton";
        private const string CANCEL_BUTTON_NAME = "CancelButton";
        #endregion

        #region Serialized Fields
        [SerializeField] private UIDocument m_Document;
        [SerializeField] private UIElementFactory m_ElementFactory;
        [SerializeField] private PopupSystem m_PopupSystem;
        [SerializeField] private ReferenceProvider m_ReferenceProvider;
        #endregion

        #region Fields
        private IUISelection m_TemplateSelection;
        /// <summary>
        /// Set only by the template entries' callbacks, and stays null until one of them runs.
        /// </summary>
        private ProjectTemplate m_SelectedTemplate;
        #endregion

        #region Methods - Public
        /// <summary>
        /// Shows the screen with the templates, the first one selected, an empty name and the
        /// default projects folder.
        /// </summary>
        public void Show()
        {
            VisualElement root = m_Document.rootVisualElement;
            // Clearing first stops the templates from being listed twice when Show is called
            // again.
            m_TemplateSelection.Clear();
            foreach (ProjectTemplate template in ProjectTemplateManager.Templates)
            {
                // Since C# 5 the foreach variable is a new one on each pass, so each entry's
                // closure selects its own template and shows its own description.
                m_TemplateSelection.Add(template.Name, () =>
                {
                    m_SelectedTemplate = template;
                    root.Q<Label>(TEMPLATE_DESCRIPTION_LABEL_NAME).text = template.Description;
                }, null, false);
            }
            m_TemplateSelection.Select(0);
            // SetValueWithoutNotify resets the fields without firing their change callbacks.
            root.Q<TextField>(PROJECT_NAME_TEXT_FIELD_NAME).SetValueWithoutNotify("");
            root.Q<TextField>(PROJECT_FOLDER_TEXT_FIELD_NAME).SetValueWithoutNotify(ProjectManager.DefaultProjectsFolder);
            root.style.display = DisplayStyle.Flex;
        }
        #endregion

        #region Methods - Private
        private void Start()
        {
            VisualElement root = m_Document.rootVisualElement;
            root.style.display = DisplayStyle.None;
            m_TemplateSelection = m_ElementFactory.CreateSelection(root.Q(TEMPLATES_LIST_CONTAINER_NAME));

            var folderTextField = root.Q<TextField>(PROJECT_FOLDER_TEXT_FIELD_NAME);
            root.Q<Button>(CHOOSE_FOLDER_BUTTON_NAME).clicked += () =>
            {
                // The dialog opens at the folder currently typed in. The first chosen path is
                // written through value, so change callbacks fire. An empty result leaves the
                // field as it was.
                StandaloneFileBrowser.OpenFolderPanelAsync("Folder of the new project", folderTextField.value, false, (paths) =>
                {
                    if (paths.Length > 0)
                        folderTextField.value = paths[0];
                });
            };
            // The name and folder are read when the button is clicked, not when Start runs.
            root.Q<Button>(CREATE_BUTTON_NAME).clicked += () => CreateProject(root.Q<TextField>(PROJECT_NAME_TEXT_FIELD_NAME).value, folderTextField.value);
            root.Q<Button>(CANCEL_BUTTON_NAME).clicked += () => ReturnToProjectsScreen(false);
        }

        /// <summary>
        /// A name that is empty or whose folder exists already is refused with a popup.
        /// </summary>
        private void CreateProject(string projectName, string folder)
        {
            // Only an empty name or an existing target folder is refused. For example, "Forest" in
            // "C:/Projects" is refused when "C:/Projects/Forest" already exists. A name of only
            // spaces gets through.
            if (string.IsNullOrEmpty(projectName) || Directory.Exists(Path.Combine(folder, projectName)))
            {
                m_PopupSystem.ShowErrorPopup($"A project named \"{projectName}\" can't be created in {folder}.");
                return;
            }

            ProjectManager.CreateProject(projectName, folder, m_SelectedTemplate);
            // Passing true asks the hub to refresh, so the new project shows up there.
            ReturnToProjectsScreen(true);
        }

        private void ReturnToProjectsScreen(bool updateProjectsSelection)
        {
            m_Document.rootVisualElement.style.display = DisplayStyle.None;
            // Cancel passes false, so the hub keeps its current selection.
            m_ReferenceProvider.ProjectsScreenController.Show(updateProjectsSelection);
        }
        #endregion
    }
}
