using Daltavio.Processes;
using WorldBuilder.Core;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// Imports into the Assets folder of the open project.
    /// </summary>
    public class AssetImport : IAssetImporter
    {
        public Process CreateImportProcess(ImportData importData)
        {
            return new ImportAssetProcess(importData, ProjectManager.CurrentProject.AssetPath);
        }
    }
}
