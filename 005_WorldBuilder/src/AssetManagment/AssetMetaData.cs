using System;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// What is known of an asset without loading it.
    /// </summary>
    public class AssetMetaData
    {
        public Guid Id { get; set; }
    }
}
