using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CyvaZo.AssetManagment;
using Daltavio.Processes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;
using WorldBuilder.Core.Processes;
using WorldBuilderModelImport.AssimpNetImplementation;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// Imports the chosen files as one new asset: copies them into a folder named after the
    /// asset's id in the Assets folder, the chosen thumbnail files into its Thumbnails folder,
    /// makes its thumbnails and adds it to the asset database. With no file chosen, a chosen file
    /// that does not exist, or a file whose ending the asset type does not take, it fails before
    /// anything is copied or added. The asset's metadata is written beside its files, from where
    /// the process registers the asset again when its project is opened.
    /// </summary>
    public class ImportAssetProcess : Process
    {
        #region Public Fields

        public const string META_DATA_FILE_NAME = "AssetMetaData.json";
        public const string THUMBNAILS_FOLDER_NAME = "Thumbnails";

        #endregion Public Fields

        #region Public Properties

        /// <summary>
        /// The new asset; null until the import has succeeded.
        /// </summary>
        public Asset ImportedAsset => m_ImportedAsset;

        #endregion Public Properties

        #region Public Constructors

        public ImportAssetProcess(ImportData importData, string assetsFolderPath, string name = "Import Asset") : base(name)
        {
            m_ImportData = importData;
            m_AssetsFolderPath = assetsFolderPath;
        }

        /// <summary>
        /// Registers again the asset an import left in the given folder, loaded as the import loads
        /// it, unless the database holds it already.
        /// </summary>
        public ImportAssetProcess(string assetFolderPath, string name = "Load Project Asset") : base(name)
        {
            m_AssetFolderPath = assetFolderPath;
        }

        #endregion Public Constructors

        #region Protected Methods

        protected override IEnumerator ProcessFunc()
        {
            if (m_AssetFolderPath != null)
            {
                // The file the origin names comes first, as it did in the import.
                var savedMetaData = JsonConvert.DeserializeObject<AssetMetaData>(File.ReadAllText(Path.Combine(m_AssetFolderPath, META_DATA_FILE_NAME)));
                List<string> savedFilePaths = Directory.GetFiles(m_AssetFolderPath).Where(path => Path.GetFileName(path) != META_DATA_FILE_NAME)
                    .OrderBy(path => Path.GetFileName(path) != Path.GetFileName(savedMetaData.Origin.WbbUrl)).ToList();
                object savedModel = savedMetaData.AssetType == AssetTypes.Prefabs ? new AssimpNetImporter().LoadMesh3D(savedFilePaths[0]) : null;
                string savedThumbnailsFolderPath = Path.Combine(m_AssetFolderPath, THUMBNAILS_FOLDER_NAME);
                List<string> savedThumbnailPaths = Directory.Exists(savedThumbnailsFolderPath) ? Directory.GetFiles(savedThumbnailsFolderPath).ToList() : new List<string>();
                for (IEnumerator creating = CreateAsset(savedMetaData, savedFilePaths, savedThumbnailPaths, savedModel); creating.MoveNext();)
                    yield return creating.Current;
                yield break;
            }

            AssetTypes assetType = m_ImportData.AssetType;
            List<string> sourcePaths = (m_ImportData.AssetPaths ?? new List<string>()).Where(path => !string.IsNullOrEmpty(path)).ToList();
            if (sourcePaths.Count == 0)
            {
                Debug.LogError("Import failed: no file chosen.");
                m_Status = ProcessStatus.Failed;
                yield break;
            }

            List<string> thumbnailSourcePaths = m_ImportData.ThumbnailPaths ?? new List<string>();
            string missingPath = sourcePaths.Concat(thumbnailSourcePaths).FirstOrDefault(path => !File.Exists(path));
            if (missingPath != null)
            {
                Debug.LogError("Import failed: " + missingPath + " does not exist.");
                m_Status = ProcessStatus.Failed;
                yield break;
            }

            // Mov takes image sequences too, as the import panel offers.
            List<string> fileEndings = AssetTypeSettings.GetFileEndingsByAssetType(assetType).ToList();
            if (assetType == AssetTypes.Mov)
                fileEndings.AddRange(AssetTypeSettings.GetFileEndingsByAssetType(AssetTypes.Images));

            foreach (string sourcePath in sourcePaths)
            {
                if (!fileEndings.Contains(Path.GetExtension(sourcePath).TrimStart('.').ToLowerInvariant()))
                {
                    Debug.LogError("Import failed: " + assetType + " takes no " + Path.GetFileName(sourcePath) + " (it takes " + string.Join(", ", fileEndings) + ").");
                    m_Status = ProcessStatus.Failed;
                    yield break;
                }
            }

            // A 3D model is read from the chosen file, beside its material files, before anything
            // is copied.
            object loadedObject = null;
            if (assetType == AssetTypes.Prefabs)
            {
                IAssetImport3D modelImporter = new AssimpNetImporter();
                loadedObject = modelImporter.LoadMesh3D(sourcePaths[0]);
            }

            Guid id = Guid.NewGuid();
            string assetFolderPath = Path.Combine(m_AssetsFolderPath, id.ToString());
            Directory.CreateDirectory(assetFolderPath);
            var filePaths = new List<string>();
            foreach (string sourcePath in sourcePaths)
            {
                string filePath = Path.Combine(assetFolderPath, Path.GetFileName(sourcePath));
                File.Copy(sourcePath, filePath);
                filePaths.Add(filePath);
            }
            var thumbnailPaths = new List<string>();
            foreach (string sourcePath in thumbnailSourcePaths)
            {
                string thumbnailPath = Path.Combine(Directory.CreateDirectory(Path.Combine(assetFolderPath, THUMBNAILS_FOLDER_NAME)).FullName, Path.GetFileName(sourcePath));
                File.Copy(sourcePath, thumbnailPath);
                thumbnailPaths.Add(thumbnailPath);
            }
            ChangeProgress(0.5f);

            var metaData = new AssetMetaData
            {
                Id = id,
                Name = m_ImportData.Name,
                AssetType = assetType,
                Origin = new AssetOrigin { WbbUrl = filePaths[0] }
            };
            File.WriteAllText(Path.Combine(assetFolderPath, META_DATA_FILE_NAME), JsonConvert.SerializeObject(metaData, Formatting.Indented, new StringEnumConverter()));
            for (IEnumerator creating = CreateAsset(metaData, filePaths, thumbnailPaths, loadedObject); creating.MoveNext();)
                yield return creating.Current;
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Makes the thumbnails and adds the asset to the database; the manual loops over it keep its
        /// exceptions within the process, which fails on them.
        /// </summary>
        private IEnumerator CreateAsset(AssetMetaData metaData, List<string> filePaths, List<string> thumbnailPaths, object loadedObject)
        {
            AssetTypes assetType = metaData.AssetType;
            // An image is its own thumbnail, a video file gives a video thumbnail; of the chosen
            // thumbnail files the images are used.
            var imagePaths = new List<string>();
            if (assetType == AssetTypes.Images)
                imagePaths.AddRange(filePaths);
            imagePaths.AddRange(thumbnailPaths
                .Where(path => AssetTypeSettings.GetAssetTypeByFileEnding(Path.GetExtension(path)) == AssetTypes.Images));

            var imageLoadProcesses = imagePaths.Select(path => new DownloadImageWebRequestProcess("Load thumbnail image", path)).ToList();
            foreach (var imageLoadProcess in imageLoadProcesses)
                imageLoadProcess.Start();
            yield return new WaitUntil(() => imageLoadProcesses.All(process => process.IsFinished()));

            if (assetType == AssetTypes.Images)
                loadedObject = imageLoadProcesses[0].ResultTexture;
            // A text file's content is its text.
            if (assetType == AssetTypes.TextFiles)
                loadedObject = File.ReadAllText(filePaths[0]);

            var createThumbnailsProcess = new CreateThumbnailsProcess(filePaths, imageLoadProcesses);
            createThumbnailsProcess.Start();
            yield return new WaitUntil(createThumbnailsProcess.IsFinished);

            m_ImportedAsset = new Asset(null, metaData, filePaths[0], filePaths, createThumbnailsProcess.CreatedThumbnails ?? new List<Thumbnail>(), loadedObject, null);
            if (AssetDatabase.Instance.Search(metaData.Id) == null)
                AssetDatabase.Instance.AddAsset(m_ImportedAsset);
        }

        #endregion Private Methods

        #region Private Fields

        private ImportData m_ImportData;
        private string m_AssetsFolderPath;
        private string m_AssetFolderPath;
        private Asset m_ImportedAsset;

        #endregion Private Fields
    }
}
