using Daltavio.Processes;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// Brings files from outside into the open project as assets.
    /// </summary>
    public interface IAssetImporter
    {
        /// <summary>
        /// A process, for the caller to start, that copies the import's files into the project's
        /// Assets folder and registers the new asset with the asset database.
        /// </summary>
        Process CreateImportProcess(ImportData importData);
    }
}
