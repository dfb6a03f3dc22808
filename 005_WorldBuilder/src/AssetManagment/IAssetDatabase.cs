using System;
using System.Collections.Generic;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// The assets known to the builder: the built-in ones and the project's own.
    /// </summary>
    public interface IAssetDatabase
    {
        void AddAsset(Asset asset);

        /// <summary>
        /// The asset with the id, or null.
        /// </summary>
        Asset Search(Guid id);

        /// <summary>
        /// The assets of the given types, in the order they were added.
        /// </summary>
        List<Asset> Search(List<AssetTypes> assetTypes);
    }
}
