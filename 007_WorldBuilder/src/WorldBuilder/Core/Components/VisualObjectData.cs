using System;
using Newtonsoft.Json;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// A visible model of the object: the asset it was placed from and the material asset applied
    /// to it.
    /// </summary>
    public class VisualObjectData : DataComponentBase
    {
        #region Fields
        [JsonProperty]
        private string m_AssetGuid = Guid.Empty.ToString();

        [JsonProperty]
        private string m_MaterialGuid = Guid.Empty.ToString();
        #endregion

        #region Methods - Public
        public void SetGuid(Guid assetId)
        {
            m_AssetGuid = assetId.ToString();
        }

        public void ChangeMaterial(Guid materialAssetId)
        {
            m_MaterialGuid = materialAssetId.ToString();
        }
        #endregion
    }
}
