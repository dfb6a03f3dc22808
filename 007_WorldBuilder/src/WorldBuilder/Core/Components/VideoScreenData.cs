using System;
using UnityEngine.Video;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// A screen showing a video asset through the VideoPlayer on the same object.
    /// </summary>
    public class VideoScreenData : DataComponentBase
    {
        #region Properties
        public string AssetGuid { get; private set; }
        #endregion

        #region Methods - Public
        public void SetAsset(Guid assetId)
        {
            AssetGuid = assetId.ToString();
        }

        public void Play()
        {
            GetComponent<VideoPlayer>()?.Play();
        }

        public void Stop()
        {
            GetComponent<VideoPlayer>()?.Stop();
        }

        public void ChangeTime(float seconds)
        {
        }
        #endregion
    }
}
