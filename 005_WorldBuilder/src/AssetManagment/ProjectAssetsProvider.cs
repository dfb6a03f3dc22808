using System.IO;
using WorldBuilder.Core;
using WorldBuilder.Plugins;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// Registers the assets imported into a project with the asset database whenever the project
    /// is opened, and takes them out of it again when the project is closed.
    /// </summary>
    public class ProjectAssetsProvider : PluginBase, IAssetsProvider
    {
        #region Public Properties

        public override PluginFeatureFlags Features => PluginFeatureFlags.HasAssetsProvider;

        #endregion Public Properties

        #region Public Methods

        public override void CreateSetupProcess()
        {
            base.CreateSetupProcess();
            ProjectManager.OnProjectLoaded += OnProjectLoaded;
        }

        /// <summary>
        /// Starts loading each folder of the open project's Assets folder that holds an asset's
        /// metadata; the load skips assets the database holds already.
        /// </summary>
        public void Refresh()
        {
            if (!ProjectManager.IsProjectLoaded || !Directory.Exists(ProjectManager.CurrentProject.AssetPath))
                return;

            foreach (string assetFolderPath in Directory.GetDirectories(ProjectManager.CurrentProject.AssetPath))
            {
                if (File.Exists(Path.Combine(assetFolderPath, ImportAssetProcess.META_DATA_FILE_NAME)))
                    new ImportAssetProcess(assetFolderPath).Start();
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Takes the assets in the previous project's Assets folder out of the database, then
        /// registers those of the project now open.
        /// </summary>
        private void OnProjectLoaded(Project project)
        {
            if (m_AssetPath != null)
                AssetDatabase.Instance.RemoveAssets(asset => asset.Url != null && asset.Url.StartsWith(m_AssetPath));
            m_AssetPath = project?.AssetPath;
            Refresh();
        }

        #endregion Private Methods

        #region Private Fields

        private string m_AssetPath;

        #endregion Private Fields
    }
}
