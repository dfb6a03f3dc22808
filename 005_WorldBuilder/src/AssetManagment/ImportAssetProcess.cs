using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CyvaZo.AssetManagment;
using Daltavio.Processes;
using UnityEngine;
using WorldBuilder.Core.Processes;
using WorldBuilderModelImport.AssimpNetImplementation;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// Imports the chosen files as one new asset: copies them into a folder named after the
    /// asset's id in the Assets folder, makes its thumbnails and adds it to the asset database.
    /// With no file chosen, or a file whose ending the asset type does not take, it fails before
    /// anything is copied or added.
    /// </summary>
    public class ImportAssetProcess : Process
    {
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

        #endregion Public Constructors

        #region Protected Methods

        protected override IEnumerator ProcessFunc()
        {
            AssetTypes assetType = m_ImportData.AssetType;
            List<string> sourcePaths = (m_ImportData.AssetPaths ?? new List<string>()).Where(path => !string.IsNullOrEmpty(path)).ToList();
            if (sourcePaths.Count == 0)
            {
                Debug.LogError("Import failed: no file chosen.");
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
            ChangeProgress(0.5f);

            // An image is its own thumbnail, a video file gives a video thumbnail; of the chosen
            // thumbnail files the images are used.
            var imagePaths = new List<string>();
            if (assetType == AssetTypes.Images)
                imagePaths.AddRange(filePaths);
            imagePaths.AddRange((m_ImportData.ThumbnailPaths ?? new List<string>())
                .Where(path => AssetTypeSettings.GetAssetTypeByFileEnding(Path.GetExtension(path)) == AssetTypes.Images));

            var imageLoadProcesses = imagePaths.Select(path => new DownloadImageWebRequestProcess("Load thumbnail image", path)).ToList();
            foreach (var imageLoadProcess in imageLoadProcesses)
                imageLoadProcess.Start();
            yield return new WaitUntil(() => imageLoadProcesses.All(process => process.IsFinished()));

            if (assetType == AssetTypes.Images)
                loadedObject = imageLoadProcesses[0].ResultTexture;

            var createThumbnailsProcess = new CreateThumbnailsProcess(filePaths, imageLoadProcesses);
            createThumbnailsProcess.Start();
            yield return new WaitUntil(createThumbnailsProcess.IsFinished);

            var metaData = new AssetMetaData
            {
                Id = id,
                Name = m_ImportData.Name,
                AssetType = assetType,
                Origin = new AssetOrigin { WbbUrl = filePaths[0] }
            };
            m_ImportedAsset = new Asset(null, metaData, filePaths[0], filePaths, createThumbnailsProcess.CreatedThumbnails ?? new List<Thumbnail>(), loadedObject, null);
            AssetDatabase.Instance.AddAsset(m_ImportedAsset);
        }

        #endregion Protected Methods

        #region Private Fields

        private ImportData m_ImportData;
        private string m_AssetsFolderPath;
        private Asset m_ImportedAsset;

        #endregion Private Fields
    }
}
