using System;
using Newtonsoft.Json;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// A screen that shows the images of an image collection asset one after the other, each for
    /// the display interval (seconds), from the first again when looping.
    /// </summary>
    public class ImageCollectionScreenData : ScreenData
    {
        #region Fields
        [JsonProperty]
        private string m_ImageCollectionGuid = Guid.Empty.ToString();

        [JsonProperty]
        private bool m_IsLooping = true;

        [JsonProperty]
        private float m_DisplayInterval = 5f;
        #endregion

        #region Properties
        public bool IsLooping => m_IsLooping;
        public float DisplayInterval => m_DisplayInterval;
        #endregion

        #region Methods - Public
        public void ChangeImageCollectionAsset(Guid imageCollectionAssetId)
        {
            m_ImageCollectionGuid = imageCollectionAssetId.ToString();
        }

        public void ChangeIsLooping(bool isLooping)
        {
            m_IsLooping = isLooping;
        }

        public void ChangeDisplayInterval(float displayInterval)
        {
            m_DisplayInterval = displayInterval;
        }
        #endregion
    }
}
