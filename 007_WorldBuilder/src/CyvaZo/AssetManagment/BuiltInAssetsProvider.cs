/*
 * At plugin setup, reads a JSON text resource listing built-in asset metadata and registers one
 * Asset per entry in the asset database reached through ReferenceProvider. The base setup runs
 * first, then the list is loaded. Each asset is given its own LoadBuiltInAssetProcess built from
 * the same metadata. Refresh does nothing, so the registered set stays as it was at setup.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using WorldBuilder;
using WorldBuilder.AssetManagment;
using WorldBuilder.Plugins;
using UnityEngine;

namespace CyvaZo.AssetManagment
{
    public class BuiltInAssetsProvider : PluginBase, IAssetsProvider
    {
        public override PluginFeatureFlags Features => 
            PluginFeatureFlags.HasAssetsProvider;

        public override void CreateSetupProcess()
        {
            base.CreateSetupProcess();
            
            LoadAssetData();
        }

        public void Refresh() { }

        private void LoadAssetData()
        {
            var textAsset = Resources.Load<TextAsset>("BuiltInAssets/BuiltInAssets");
            // With no such resource, no assets are registered and setup carries on without an
            // error.
            if (textAsset == null)
                return;
            
            var assetList = JsonConvert.DeserializeObject<AssetList>(textAsset.text);

            foreach (var assetMetaData in assetList.m_Assets)
            {
                // The asset's URL comes from the WbbUrl of the metadata's origin, and loading is
                // left to a LoadBuiltInAssetProcess for that one entry.
                Asset createdAsset = new Asset(this, assetMetaData, assetMetaData.Origin.WbbUrl, null, null, null, new LoadBuiltInAssetProcess(assetMetaData));
                ReferenceProvider.AssetDatabase.AddAsset(createdAsset);
            }
        }

        /// <summary>
        /// Matches the JSON resource's shape, in which the list sits under the key m_Assets.
        /// </summary>
        [Serializable]
        public class AssetList
        {
            public List<AssetMetaData> m_Assets;

            public AssetList(List<AssetMetaData> assets)
            {
                m_Assets = assets;
            }
        }
    }
}
