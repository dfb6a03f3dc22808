using System;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// What describes an asset: its id, name and type.
    /// </summary>
    public class AssetMetaData
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public AssetTypes AssetType { get; set; }
    }
}
