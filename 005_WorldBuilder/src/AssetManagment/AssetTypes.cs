namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// The kinds of asset.
    /// </summary>
    public enum AssetTypes
    {
        Videos,
    }
}
