using System;
using System.IO;
using WorldBuilder.Core;

namespace WorldBuilder.Publishing
{
    /// <summary>
    /// A folder under the project's Exports that holds an export's files.
    /// </summary>
    public class Export
    {
        #region Fields
        private readonly string m_Name;
        private readonly string m_ExportPath;
        private readonly string m_ProjectName;
        private readonly DateTime m_ExportTimeStamp;
        #endregion

        #region Properties
        public string Name => m_Name;
        public string ExportPath => m_ExportPath;
        public string ProjectName => m_ProjectName;
        public DateTime ExportTimeStamp => m_ExportTimeStamp;
        #endregion

        #region Constructors
        /// <summary>
        /// Reads back an existing export folder; throws for a folder that does not exist.
        /// </summary>
        public Export(string exportFolder)
        {
            if (!Directory.Exists(exportFolder))
            {
                throw new DirectoryNotFoundException($"No export folder at {exportFolder}");
            }
            m_ExportPath = exportFolder;
            m_Name = Path.GetFileName(exportFolder);
            m_ProjectName = Directory.GetParent(exportFolder).Parent.Name;
            m_ExportTimeStamp = Directory.GetCreationTime(exportFolder);
        }

        /// <summary>
        /// Makes the folder of a new export.
        /// </summary>
        public Export(Project project, string name)
        {
            m_Name = name;
            m_ProjectName = project.Name;
            m_ExportPath = Path.Combine(project.ExportsPath, name);
            m_ExportTimeStamp = DateTime.Now;
            Directory.CreateDirectory(m_ExportPath);
        }
        #endregion
    }
}
