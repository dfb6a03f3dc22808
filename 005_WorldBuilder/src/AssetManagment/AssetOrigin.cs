namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// Where an asset's content comes from.
    /// </summary>
    public class AssetOrigin
    {
        #region Public Properties

        /// <summary>
        /// The location of the asset's content: for a built-in asset its path in the shipped
        /// Resources, for an imported one its file in the project's Assets folder.
        /// </summary>
        public string WbbUrl { get; set; }

        #endregion Public Properties
    }
}
