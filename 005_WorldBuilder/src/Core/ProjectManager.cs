/*
 * Keeps the list of known projects, each with a name, folder path and last-change date, in
 * projects.json under Unity's persistent data path, and tracks the one open project. FindProjects
 * loads the list and drops entries whose folder is gone. Adding, creating, renaming and deleting
 * change the list and write it back at once. Duplicate checks and the open-project match compare
 * path strings exactly. Deleting or renaming the open project's folder clears CurrentProject
 * without raising OnProjectLoaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using WorldBuilder.Core.Utils;
using WorldBuilder.UI;

namespace WorldBuilder.Core
{
    public static class ProjectManager
    {
        #region Static Fields

        private static PopupSystem m_PopupSystem = null;
        private static ProjectList m_Projects = new ProjectList();
        /// <summary>
        /// Set only through SetCurrentProject; DeleteProject and RenameProject clear it.
        /// </summary>
        private static Project currentProject;
        public static event Action<Project> OnProjectLoaded;

        #endregion

        #region Static Properties

        public static List<ProjectData> Projects => m_Projects.projects;
        public static Project CurrentProject => currentProject;
        public static bool IsProjectLoaded => currentProject != null;
        private static string ProjectsFolder => Application.persistentDataPath + "/Projects/";
        private static string ProjectListFilePath => Path.Combine(Application.persistentDataPath, "projects.json");

        /// <summary>
        /// Looked up in the scene on first use and cached; because of Unity's overloaded null
        /// check, a destroyed popup system is looked up again.
        /// </summary>
        private static PopupSystem PopupSystem
        {
            get
            {
                if (m_PopupSystem == null)
                {
                    m_PopupSystem = UnityEngine.Object.FindObjectOfType<PopupSystem>();
                }
                return m_PopupSystem;
            }
        }
        /// <summary>
        /// Creates the folder on first read if it is missing, so callers get an existing path
        /// ending in a slash.
        /// </summary>
        public static string DefaultProjectsFolder
        {
            get
            {
                if (!Directory.Exists(ProjectsFolder))
                {
                    Directory.CreateDirectory(ProjectsFolder);
                }
                return ProjectsFolder;
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Replaces the in-memory list with the file's contents, or leaves it empty when the file
        /// is missing. Entries whose folder no longer exists are removed here, but the file is not
        /// rewritten until the next save.
        /// </summary>
        public static void FindProjects()
        {
            m_Projects.projects.Clear();
            var projectListFilePath = ProjectListFilePath;
            if (!File.Exists(projectListFilePath))
            {
                return;
            }
            m_Projects = JsonUtility.FromJson<ProjectList>(File.ReadAllText(projectListFilePath));
            // Walking backwards keeps RemoveAt from shifting entries that still have to be
            // checked.
            for (int i = m_Projects.projects.Count - 1; i >= 0; i--)
            {
                var project = m_Projects.projects[i];
                if (!Directory.Exists(project.path))
                {
                    m_Projects.projects.RemoveAt(i);
                }
                else
                {
                    m_Projects.projects[i] = project;
                }
            }
        }
        /// <summary>
        /// A directory that doesn't exist is ignored without a message, while one already listed
        /// under the same path string shows a popup instead. New entries go to the front, so the
        /// list reads newest first, and the file is saved straight away.
        /// </summary>
        public static void AddExistingProject(string projectDirectory)
        {
            Debug.Log("Add path: " + projectDirectory);
            if (!Directory.Exists(projectDirectory))
            {
                return;
            }
            foreach (var project in m_Projects.projects)
            {
                if (project.path == projectDirectory)
                {
                    PopupSystem.ShowOkPopup("Add project", $"The project at the path \"{projectDirectory}\" is already in the proojects list.");
                    return;
                }
            }

            var directoryInfo = new DirectoryInfo(projectDirectory);
            var projectData = new ProjectData
            {
                name = directoryInfo.Name,
                path = projectDirectory,
                lastChangeDate = DateTime.Now.ToString()
            };

            m_Projects.projects.Insert(0, projectData);
            Debug.Log("m_Projects count: " + m_Projects.projects.Count);
            SaveProjectList();
        }

        /// <summary>
        /// Copies the template's project folder into projectsDirectory/projectName, adds its banner
        /// as thumbnail.png and its description as description.txt, then lists the project first
        /// and saves. An existing folder of that name is reused rather than refused. File.Copy is
        /// called without overwrite, so it throws if a thumbnail.png is already there.
        /// </summary>
        public static ProjectData CreateProject(string projectName, string projectsDirectory, ProjectTemplate template)
        {
            string projectDirectory = Path.Combine(projectsDirectory, projectName);

            if (!Directory.Exists(projectDirectory))
            {
                Directory.CreateDirectory(projectDirectory);
            }
            FileHelper.CopyDirectory(template.ProjectPath, projectDirectory);
            var thumbnailPath = Path.Combine(projectDirectory, "thumbnail.png");
            File.Copy(template.BannerPath, thumbnailPath);
            File.WriteAllText(Path.Combine(projectDirectory, "description.txt"), template.Description);

            ProjectData projectData = new ProjectData
            {
                name = projectName,
                path = projectDirectory,
                lastChangeDate = DateTime.Now.ToString()
            };
            m_Projects.projects.Insert(0, projectData);
            SaveProjectList();

            return projectData;
        }

        /// <summary>
        /// The event fires on every call with the project given, even when it is null or the same
        /// project as before.
        /// </summary>
        public static void SetCurrentProject(Project project)
        {
            currentProject = project;
            OnProjectLoaded?.Invoke(project);
        }

        /// <summary>
        /// Nothing happens when the folder is already gone, so such an entry stays listed until
        /// FindProjects drops it.
        /// </summary>
        public static void DeleteProject(ProjectData projectData)
        {
            if (Directory.Exists(projectData.path))
            {
                Directory.Delete(projectData.path, true);
                m_Projects.projects.Remove(projectData);

                if(currentProject != null && currentProject.Path == projectData.path)
                {
                    currentProject = null;
                }
                SaveProjectList();
            }
        }

        /// <summary>
        /// Builds the new path next to the old folder and refuses with a popup if a listed project
        /// already has that path. Otherwise it moves the folder and replaces the matching entry in
        /// place, keeping its position.
        /// </summary>
        public static ProjectData RenameProject(ProjectData projectData, string newName)
        {
            var newProjectData = new ProjectData
            {
                name = newName,
                lastChangeDate = DateTime.Now.ToString()
            };
            // Remove the last slash in the projectsDirectory's path + the old project name
            var projectsDirectory = projectData.path.Remove(projectData.path.Length - 1 - projectData.name.Length);
            newProjectData.path = Path.Combine(projectsDirectory, newName);
            foreach (var project in m_Projects.projects)
            {
                if (project.path == newProjectData.path)
                {
                    PopupSystem.ShowOkPopup("Renaming of project", $"Renaming of project to \"{newName}\" failed because a project at the location with the same name extists!");
                    return projectData;
                }
            }
            // Only listed projects are checked above; Directory.Move throws if a folder already
            // exists at the new path.
            Directory.Move(projectData.path, newProjectData.path);
            // An open project would keep the old folder's path, so it is closed as on delete.
            if (currentProject != null && currentProject.Path == projectData.path)
            {
                currentProject = null;
            }
            for (int i = 0; i < m_Projects.projects.Count; i++)
            {
                if (m_Projects.projects[i].path == projectData.path)
                {
                    m_Projects.projects[i] = newProjectData;
                    break;
                }
            }
            SaveProjectList();
            return newProjectData;
        }

        /// <summary>
        /// JsonUtility writes the ProjectList's public projects field, and the file is overwritten
        /// whole each time.
        /// </summary>
        private static void SaveProjectList()
        {
            string json = JsonUtility.ToJson(m_Projects);
            File.WriteAllText(ProjectListFilePath, json);
        }

        #endregion
    }

    /// <summary>
    /// Wrapper needed because JsonUtility serializes an object at the top level, not a bare list.
    /// </summary>
    [System.Serializable]
    public class ProjectList
    {
        public List<ProjectData> projects = new();
    }
}
