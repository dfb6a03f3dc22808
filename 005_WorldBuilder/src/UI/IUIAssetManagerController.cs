namespace WorldBuilder.UI
{
    /// <summary>
    /// The Assets page.
    /// </summary>
    public interface IUIAssetManagerController
    {
        /// <summary>
        /// Lists the assets again.
        /// </summary>
        void Refresh();
    }
}
