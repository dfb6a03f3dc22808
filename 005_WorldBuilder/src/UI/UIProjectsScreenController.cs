using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using JetBrains.Annotations;
using SFB;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using WorldBuilder.Core.Commands;
using WorldBuilder.Core.Processes;
using Debug = UnityEngine.Debug;
using Process = System.Diagnostics.Process;

namespace WorldBuilder.UI
{
    /// <inheritdoc />
    public class UIProjectsScreenController : MonoBehaviour, IUIProjectsScreenController
    {
        [SerializeField] [Tooltip("Reference to the loading screen controller.")]
        private UILoadingScreenController m_LoadingScreenController;

        [SerializeField] [Tooltip("Reference to the UIDocument attached to the same object.")]
        private UIDocument m_Document;

        [Tooltip("The Daltavio homepage link.")] [SerializeField]
        private string m_Homepage = "";

        private List<DropdownItem> m_ProfileMenuItems = new List<DropdownItem>();

        [SerializeField] [Tooltip("Reference to the template used to edit a project.")]
        private VisualTreeAsset m_ProjectEntryTemplate;

        [Tooltip("Reference to the UiElementFactory.")] [SerializeField]
        private UIElementFactory m_ElementFactory;

        [SerializeField] [Tooltip("Event that will fire when the new project screen should be build/ shown.")]
        private UnityEvent m_OnNewProject;

        [SerializeField] [Tooltip("The thumbnail to-be-used if the loaded project has no associated one.")] [CanBeNull]
        private Texture2D m_DefaultThumbnail;

        [SerializeField] [Tooltip("The project template to use when editing project properties.")]
        private VisualTreeAsset m_EditProjectTemplate;

        /// <inheritdoc />
        public List<DropdownItem> ProfileMenuItems => m_ProfileMenuItems;

        private PopupSystem m_PopupSystem;

        //Projects List
        private VisualElement m_ProjectsListContainer;

        //HUB Screen
        private VisualElement m_ProjectsHUBScreen;
        
        //Project Screen
        private VisualElement m_SelectedProjectThumbnail;
        private Label m_ProjectNameLabel;
        private Label m_LastOpenedDateLabel;
        private Label m_ProjectDescriptionLabel;
        private ProjectData m_CurrentSelectedProject;
        private const string PROJECTS_HUB_SCREEN_NAME = "ProjectsHUBScreen";
        private const string PROFILE_BUTTON_NAME = "ProfileButton";
        private const string ADD_EXISTING_PROJECT_BUTTON_NAME = "LoadButton";
        private const string CREATE_PROJECT_BUTTON_NAME = "CreateProjectButton";

        private const string PROJECTS_LIST_CONTAINER_NAME = "ProjectsListContainer";
        private const string PROJECT_TITLE_LABEL_NAME = "ProjectTitleLabel";
        private const string LAST_OPEN_DATE_LABEL_NAME = "LastOpenedDateLabel";
        private const string DESCRIPTION_LABEL_NAME = "DescriptionLabel";
        private const string VERSION_LABEL_NAME = "VersionLabel";
        private const string SELECT_PROJECT_BUTTON_NAME = "SelectProjectButton";
        private const string SELECTED_PROJECT_THUMBNAIL_NAME = "SelectedProjectThumbnail";
        private const string EDIT_PROJECT_BUTTON_NAME = "EditDescriptionButton";
        private const string OPEN_PROJECT_BUTTON_NAME = "OpenProjectButton";
        private const string OPEN_IN_FILE_BROWSER_BUTTON_NAME = "OpenInFileBrowserButton";
        private const string DELETE_PROJECT_BUTTON_NAME = "DeleteProjectButton";
        private const string PROJECT_NAME_TEXT_FIELD_NAME = "ProjectNameTextField";
        private const string PROJECT_DESCRIPTION_TEXT_FIELD_NAME = "ProjectDescriptionTextField";
        
        //Selection
        IUISelection m_Selection;

        /// <inheritdoc />
        public IEnumerator Setup()
        {
            yield return null;
            m_PopupSystem = FindObjectOfType<PopupSystem>();
            SetupOverview();
            m_Document.rootVisualElement.style.display = DisplayStyle.Flex;
            ExitProjectCommand.OnExitProjectFinished += () => { Show(true); };
            m_Document.rootVisualElement.Q<Label>(VERSION_LABEL_NAME).text = Application.version;
        }

        /// <inheritdoc />
        public void Show(bool updateProjectsSelection = false)
        {
            m_Document.rootVisualElement.style.display = DisplayStyle.Flex;
            m_ProjectsHUBScreen.ToggleInClassList(UIAnimations.BottomSideTransitionClass);
            if (updateProjectsSelection)
                BindProjectsList(ProjectManager.Projects);
        }

        private void SetupOverview()
        {
            var root = m_Document.rootVisualElement;

            m_ProjectsHUBScreen = root.Q<VisualElement>(PROJECTS_HUB_SCREEN_NAME);
            m_ProjectsHUBScreen.ToggleInClassList(UIAnimations.BottomSideTransitionClass);

            var profileButton = root.Q<Button>(PROFILE_BUTTON_NAME);
            var profileMenu = m_ElementFactory.CreateDropdownMenu(profileButton);
            profileMenu.AddMenuItemsList(m_ProfileMenuItems);
            if (m_ProfileMenuItems.Count > 0)
                m_ProfileMenuItems.Add(new DropdownItem(null));

            var homePage = new DropdownItem("Daltavio Home", (_) => { Application.OpenURL(m_Homepage); });
            m_ProfileMenuItems.Add(homePage);
            m_ProfileMenuItems.Add(new DropdownItem(null));

            var logoutItem = new DropdownItem("Logout", (_) => StartCoroutine(TransitionToPostLogoutScreen()));
            m_ProfileMenuItems.Add(logoutItem);
            m_ProfileMenuItems.Add(new DropdownItem(null));

            var quitItem = new DropdownItem("Quit", (_) => ApplicationQuitHandler.Handle());
            m_ProfileMenuItems.Add(quitItem);

            var addExistingProjectButton = root.Q<Button>(ADD_EXISTING_PROJECT_BUTTON_NAME);
            addExistingProjectButton.clicked += () =>
            {
#if UNITY_EDITOR
                string folder = UnityEditor.EditorUtility.OpenFolderPanel("Open exiting project",
                    ProjectManager.DefaultProjectsFolder, "");
                ProjectManager.AddExistingProject(folder);
#else
				StandaloneFileBrowser.OpenFolderPanelAsync("Open exiting project", ProjectManager.DefaultProjectsFolder, false, (paths) =>
				{
					if (paths.Length > 0)
					{
						ProjectManager.AddExistingProject(paths[0]);
						BindProjectsList(ProjectManager.Projects);
					}
				});
#endif
            };

            var createProjectButton = root.Q<Button>(CREATE_PROJECT_BUTTON_NAME);
            createProjectButton.clicked += () => { StartCoroutine(TransitionToNewProjectView()); };

            m_SelectedProjectThumbnail = root.Q<VisualElement>(SELECTED_PROJECT_THUMBNAIL_NAME);
            m_SelectedProjectThumbnail.style.backgroundImage = m_DefaultThumbnail;

            m_ProjectNameLabel = root.Q<Label>(PROJECT_TITLE_LABEL_NAME);
            m_LastOpenedDateLabel = root.Q<Label>(LAST_OPEN_DATE_LABEL_NAME);
            m_ProjectDescriptionLabel = root.Q<Label>(DESCRIPTION_LABEL_NAME);
            
            m_ProjectsListContainer = root.Q<VisualElement>(PROJECTS_LIST_CONTAINER_NAME);
            m_Selection = m_ElementFactory.CreateSelection(m_ProjectsListContainer);
            
            BindProjectsList(ProjectManager.Projects);

            var openInBrowserButton = root.Q<Button>(OPEN_IN_FILE_BROWSER_BUTTON_NAME);
            openInBrowserButton.clicked += () =>
            {
                Process.Start(new ProcessStartInfo(m_CurrentSelectedProject.path) {UseShellExecute = true});
            };

            var deleteProjectButton = root.Q<Button>(DELETE_PROJECT_BUTTON_NAME);
            deleteProjectButton.clicked += () =>
            {
                var buttons = new[]
                {
                    new PopupButton()
                    {
                        label = "Yes",
                        type = PopupButtonType.Danger,
                        onClick = () =>
                        {
                            ProjectManager.DeleteProject(m_CurrentSelectedProject);
                            BindProjectsList(ProjectManager.Projects);
                        }
                    },
                    new PopupButton()
                    {
                        label = "Cancel",
                        type = PopupButtonType.Cancel
                    }
                };
                m_PopupSystem.ShowPopup("Delete project",
                    $"Do you really want to delete the project with the name \"{m_CurrentSelectedProject.name}\"?\nThis can't be undone!",
                    buttons);
            };

            var openProjectButton = root.Q<Button>(OPEN_PROJECT_BUTTON_NAME);
            openProjectButton.clicked += OpenProject;

            var editProjectButton = root.Q<Button>(EDIT_PROJECT_BUTTON_NAME);
            editProjectButton.clicked += () =>
            {
                var saveButton = new PopupButton
                {
                    label = "Save",
                    type = PopupButtonType.Accept
                };

                var buttons = new[]
                {
                    saveButton,
                    new PopupButton
                    {
                        label = "Cancel"
                    }
                };

                var popup = m_PopupSystem.ShowTemplatePopup("Edit Project", m_EditProjectTemplate, buttons);
                
                var nameTextField = popup.Q<TextField>(PROJECT_NAME_TEXT_FIELD_NAME);
                nameTextField.SetValueWithoutNotify(m_CurrentSelectedProject.name);

                var descriptionTextField = popup.Q<TextField>(PROJECT_DESCRIPTION_TEXT_FIELD_NAME);
                string descriptionFilePath = Path.Combine(m_CurrentSelectedProject.path, "description.txt");
                if (File.Exists(descriptionFilePath))
                    descriptionTextField.SetValueWithoutNotify(File.ReadAllText(descriptionFilePath));

                saveButton.onClick += () =>
                {
                    //rename project
                    string newName = nameTextField.text;
                    if (m_CurrentSelectedProject.name != newName)
                    {
                        m_CurrentSelectedProject = ProjectManager.RenameProject(m_CurrentSelectedProject, newName);
                        m_ProjectNameLabel.text = newName;
                    }
                    
                    //save description
                    File.WriteAllText(Path.Combine(m_CurrentSelectedProject.path, "description.txt"), descriptionTextField.text);
                    m_ProjectDescriptionLabel.text = descriptionTextField.text;

                    int newSelectedIndex = -1;
                    for (int i = 0; i < ProjectManager.Projects.Count; i++)
                    {
                        if (ProjectManager.Projects[i].path == m_CurrentSelectedProject.path)
                        {
                            newSelectedIndex = i;
                            break;
                        }
                    }

                    BindProjectsList(ProjectManager.Projects, newSelectedIndex);
                };
            };
        }

        private void OpenProject()
        {
            var loadProjectProcess = new LoadProjectProcess(m_LoadingScreenController, m_CurrentSelectedProject);
            StartCoroutine(TransitionToProjectView());
            loadProjectProcess.Start();
        }

        private void BindProjectsList(List<ProjectData> projects, int selectedIndex = 0)
        {
            m_Selection.Clear();
            int index = 0;

            //Normal Entries
            foreach (var project in projects)
            {
                int id = index;
                m_Selection.Add(project.name, () => { ChangeSelectedProject(id); }, null, false);
                index++;
            }

            m_Selection.Select(selectedIndex);
        }

        /// <summary>
        /// Handles updating the project screen
        /// </summary>
        /// <param name="elementIndex">Array index.</param>
        private void ChangeSelectedProject(int elementIndex)
        {
            if (ProjectManager.Projects.Count == 0)
            {
                Debug.LogError("Do some stuff here");
                return;
            }

            //Fallback to the first entry
            if (elementIndex < 0 || elementIndex >= ProjectManager.Projects.Count)
                elementIndex = 0;

            m_CurrentSelectedProject = ProjectManager.Projects[elementIndex];

            //Fetch project thumbnail
            string thumbnailPath = Path.Combine(m_CurrentSelectedProject.path, "thumbnail.png");

            var loadThumbnailProcess = new DownloadImageWebRequestProcess("Load project thumbnail", thumbnailPath);
            loadThumbnailProcess.onFinished += (status) =>
            {
                if (status == Daltavio.Processes.Process.ProcessStatus.SUCCESS)
                    m_SelectedProjectThumbnail.style.backgroundImage = loadThumbnailProcess.ResultTexture;
                else
                    m_SelectedProjectThumbnail.style.backgroundImage = m_DefaultThumbnail;
            };
            loadThumbnailProcess.Start();

            //Update the project title label
            m_ProjectNameLabel.text = m_CurrentSelectedProject.name;

            //Update the "last changed" label
            m_LastOpenedDateLabel.text = m_CurrentSelectedProject.lastChangeDate.ToString();

            //Load the description text if it exists
            var descriptionFilePath = Path.Combine(m_CurrentSelectedProject.path, "description.txt");
            if(File.Exists(descriptionFilePath))
                m_ProjectDescriptionLabel.text = File.ReadAllText(descriptionFilePath);
            else
                m_ProjectDescriptionLabel.text = "No description file found!";
        }

        private void HandleLogout()
        {
            var logInPlugins = GetLoginPlugins();
            var achessPlugin = Plugins.ExlusiveLoginHelper.FindExclusivePlugin(logInPlugins);
            if (achessPlugin != null)
                achessPlugin.Logout();
            else
            {
                for (int i = logInPlugins.Count - 1; i >= 0; --i) //Log out in backwards order
                    logInPlugins[i].Logout();
            }

            AfterAllLoggedInShowProjectsScreenProcess process = new AfterAllLoggedInShowProjectsScreenProcess();
            process.Start();
        }

        private List<ILogin> GetLoginPlugins()
        {
            var referenceProvider = FindObjectOfType<Plugins.ReferenceProvider>();
            return referenceProvider.PluginProvider.GetPlugins<ILogin>();
        }

        private IEnumerator TransitionToPostLogoutScreen()
        {
            m_ProjectsHUBScreen.ToggleInClassList(UIAnimations.BottomSideTransitionClass);
            yield return new WaitForSeconds(1.5f);
            HandleLogout();
            yield return new WaitForSeconds(0.2f);
            m_Document.rootVisualElement.style.display = DisplayStyle.None;
        }

        private IEnumerator TransitionToProjectView()
        {
            m_ProjectsHUBScreen.ToggleInClassList(UIAnimations.BottomSideTransitionClass);
            yield return new WaitForSeconds(1.5f);
            m_Document.rootVisualElement.style.display = DisplayStyle.None;
        }

        private IEnumerator TransitionToNewProjectView()
        {
            m_ProjectsHUBScreen.ToggleInClassList(UIAnimations.BottomSideTransitionClass);
            yield return new WaitForSeconds(1.5f);
            m_Document.rootVisualElement.style.display = DisplayStyle.None;
            m_OnNewProject?.Invoke();
        }
    }
}
