/*
 * Keeps one process-wide list of assets in the order they were added, and every lookup scans it
 * linearly. AddAsset does not check ids, so the import process searches by id before adding.
 */
using System;
using System.Collections.Generic;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// The builder's one asset database: Instance is the object that IReferenceProvider hands out
    /// as well.
    /// </summary>
    public class AssetDatabase : IAssetDatabase
    {
        #region Public Properties

        public static AssetDatabase Instance => m_Instance;

        #endregion Public Properties

        #region Private Constructors

        private AssetDatabase()
        {
        }

        #endregion Private Constructors

        #region Public Methods

        public void AddAsset(Asset asset)
        {
            m_Assets.Add(asset);
        }

        /// <summary>
        /// Removes every asset that matches.
        /// </summary>
        public void RemoveAssets(Predicate<Asset> match)
        {
            m_Assets.RemoveAll(match);
        }

        public Asset Search(Guid id)
        {
            // Find returns the first match, so with duplicate ids the earliest added wins; null
            // when none matches.
            return m_Assets.Find(asset => asset.MetaData.Id == id);
        }

        public List<Asset> Search(List<AssetTypes> assetTypes)
        {
            return m_Assets.FindAll(asset => assetTypes.Contains(asset.MetaData.AssetType));
        }

        #endregion Public Methods

        #region Private Fields

        /// <summary>
        /// Made when the class is first used; the private constructor keeps it the only instance.
        /// </summary>
        private static readonly AssetDatabase m_Instance = new AssetDatabase();

        private readonly List<Asset> m_Assets = new List<Asset>();

        #endregion Private Fields
    }
}
