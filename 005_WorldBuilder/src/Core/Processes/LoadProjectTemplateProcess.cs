using System.Collections;
using System.IO;
using Daltavio.Processes;
using UnityEngine;
using WorldBuilder.Misc;

namespace WorldBuilder.Core.Processes
{
    /// <summary>
    /// Reads a template folder: its name is the folder's, with description.txt, the banner
    /// banner.png and the project files in the Project folder. A folder missing one of them gives
    /// no template.
    /// </summary>
    public class LoadProjectTemplateProcess : Process
    {
        public const string DESCRIPTION_FILE_NAME = "description.txt";
        public const string BANNER_FILE_NAME = "banner.png";
        public const string PROJECT_FOLDER_NAME = "Project";

        private readonly string m_Folder;
        private ProjectTemplate m_Template;

        public ProjectTemplate Template => m_Template;

        public LoadProjectTemplateProcess(string folder) : base("Load project template")
        {
            m_Folder = folder;
        }

        protected override IEnumerator ProcessFunc()
        {
            string descriptionPath = Path.Combine(m_Folder, DESCRIPTION_FILE_NAME);
            string bannerPath = Path.Combine(m_Folder, BANNER_FILE_NAME);
            string projectPath = Path.Combine(m_Folder, PROJECT_FOLDER_NAME);
            if (File.Exists(descriptionPath) && File.Exists(bannerPath) && Directory.Exists(projectPath))
            {
                Texture2D banner = LoadImageWrapper.LoadImage(File.ReadAllBytes(bannerPath));
                m_Template = new ProjectTemplate(Path.GetFileName(m_Folder), File.ReadAllText(descriptionPath), bannerPath, banner, projectPath);
            }
            yield break;
        }
    }
}
