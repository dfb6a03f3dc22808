namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// A stored asset.
    /// </summary>
    public class Asset
    {
        public AssetMetaData MetaData { get; set; }
    }
}
