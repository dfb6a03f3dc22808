/*
 * Read-only description of a project template, filled once through the constructor.
 */
using UnityEngine;

namespace WorldBuilder.Core
{
    public class ProjectTemplate
    {
        #region Properties

        private string m_Name;
        private string m_Description;
        /// <summary>
        /// ProjectManager.CreateProject copies this file as thumbnail.png into each new project;
        /// BannerTexture is held separately as a texture.
        /// </summary>
        private string m_BannerPath;
        private Texture2D m_BannerTexture;
        /// <summary>
        /// Folder whose contents CreateProject copies into the new project.
        /// </summary>
        private string m_ProjectPath;
        public string Name => m_Name;
        public string Description => m_Description;
        public string BannerPath => m_BannerPath;
        public Texture2D BannerTexture => m_BannerTexture;
        public string ProjectPath => m_ProjectPath;

        #endregion

        #region Constructors

        public ProjectTemplate(string name, string description, string bannerPath, Texture2D bannerTexture, string projectPath)
        {
            m_Name = name;
            m_Description = description;
            m_BannerPath = bannerPath;
            m_BannerTexture = bannerTexture;
            m_ProjectPath = projectPath;
        }
        #endregion
    }
}
