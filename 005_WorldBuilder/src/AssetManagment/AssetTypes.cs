namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// The kinds of assets.
    /// </summary>
    public enum AssetTypes
    {
        Image,
        Video
    }
}
