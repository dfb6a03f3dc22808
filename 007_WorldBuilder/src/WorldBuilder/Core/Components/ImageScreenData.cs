/*
 * Stores the image asset the screen shows as the asset's id in string form, saved with the
 * location.
 */
using System;
using Newtonsoft.Json;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// A screen that shows one image asset.
    /// </summary>
    public class ImageScreenData : ScreenData
    {
        #region Fields
        /// <summary>
        /// Holds the empty Guid's string until SetImage is called.
        /// </summary>
        [JsonProperty]
        private string m_ImageGuid = Guid.Empty.ToString();
        #endregion

        #region Methods - Public
        public void SetImage(Guid imageAssetId)
        {
            m_ImageGuid = imageAssetId.ToString();
        }
        #endregion
    }
}
