using System;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// What identifies and describes an asset; the built-in asset list holds one of these per
    /// asset.
    /// </summary>
    public class AssetMetaData
    {
        #region Public Properties

        public Guid Id { get; set; }
        public string Name { get; set; }
        public AssetTypes AssetType { get; set; }
        public AssetOrigin Origin { get; set; }

        #endregion Public Properties
    }
}
