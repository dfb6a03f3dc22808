using System;

namespace WorldBuilder.AssetManagment
{
    /// <summary>
    /// An asset of the project; it is loaded on demand.
    /// </summary>
    public class Asset
    {
        #region Events
        public event Action<Asset> OnAssetLoaded;
        #endregion

        #region Properties
        public AssetMetaData MetaData { get; } = new AssetMetaData();
        public bool IsLoaded { get; private set; }
        #endregion

        #region Methods - Public
        public void Load()
        {
            IsLoaded = true;
            OnAssetLoaded?.Invoke(this);
        }
        #endregion
    }
}
