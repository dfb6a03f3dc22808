using System.Collections.Generic;
using Daltavio.Processes;
using UnityEngine;
using WorldBuilder.AssetManagment;
using WorldBuilder.Plugins;

namespace CyvaZo.AssetManagment
{
    /// <summary>
    /// Imports local files as assets: opens the import panel for a type and imports what the
    /// panel hands back through the builder's asset importer, then has the Assets page list the
    /// assets again.
    /// </summary>
    public static class UILocalAssetImporter
    {
        /// <summary>
        /// The creator fields and the licence are pre-filled from the previous import.
        /// </summary>
        public static void OpenImportPanel(AssetTypes assetType)
        {
            IReferenceProvider referenceProvider = Object.FindObjectOfType<ReferenceProvider>();
            ImportData preFilledData = m_LastImportData ?? new ImportData(assetType, "", "", "", new List<string>(), "", "", "", "", new List<string>());

            UILocalAssetImportPanel.CreateImportPanel(referenceProvider, assetType, preFilledData, importData => Import(referenceProvider, importData));
        }

        private static void Import(IReferenceProvider referenceProvider, ImportData importData)
        {
            m_LastImportData = importData;

            Process importProcess = referenceProvider.AssetImporter.CreateImportProcess(importData);
            // The Assets page lists the new asset once the import has ended.
            importProcess.onFinished += status => referenceProvider.AssetManagerController?.Refresh();
            referenceProvider.ProgressScreen.Show(importProcess);
            importProcess.Start();
        }

        private static ImportData m_LastImportData = null;
    }
}
