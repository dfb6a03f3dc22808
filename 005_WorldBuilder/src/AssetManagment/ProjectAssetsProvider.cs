using System.IO;
using WorldBuilder.Core;
using WorldBuilder.Plugins;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// Registers the assets imported into a project with the asset database whenever the project
    /// is opened.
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
            ProjectManager.OnProjectLoaded += project => Refresh();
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
    }
}
