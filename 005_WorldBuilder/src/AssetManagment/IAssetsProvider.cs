namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// A source of assets for the asset database.
    /// </summary>
    public interface IAssetsProvider
    {
        /// <summary>
        /// Looks for the provider's assets again.
        /// </summary>
        void Refresh();
    }
}
