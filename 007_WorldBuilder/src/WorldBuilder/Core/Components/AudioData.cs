using System;
using Newtonsoft.Json;
using UnityEngine;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// A sound of the object: an audio asset played through its AudioSource.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class AudioData : DataComponentBase
    {
        #region Fields
        [JsonProperty]
        private string m_AssetGuid = Guid.Empty.ToString();
        #endregion

        #region Properties
        public bool IsPlaying => GetComponent<AudioSource>().isPlaying;
        #endregion

        #region Methods - Public
        public void SetAsset(Guid audioAssetId)
        {
            m_AssetGuid = audioAssetId.ToString();
        }
        #endregion
    }
}
