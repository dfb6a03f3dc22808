using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// The assets of the open project; the scene's one is Instance.
    /// </summary>
    public class AssetDatabase : MonoBehaviour, IAssetDatabase
    {
        private readonly List<Asset> m_Assets = new List<Asset>();

        public static AssetDatabase Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The assets of the given types, in the order they were added.
        /// </summary>
        public List<Asset> Search(List<AssetTypes> assetTypes)
        {
            return m_Assets.Where(asset => assetTypes.Contains(asset.MetaData.AssetType)).ToList();
        }
    }
}
