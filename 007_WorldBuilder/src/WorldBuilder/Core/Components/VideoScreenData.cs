/*
 * Keeps a video screen's saved settings and copies each one onto the VideoPlayer as it is changed.
 * Awake pushes the fields into the player through ApplyLoadedData and hooks the bool signal to
 * Play and Pause; OnDestroy unhooks it. Playback state (playing, time) lives only in the player
 * and is not among the saved fields.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Video;
using WorldBuilder.AssetManagment;
using WorldBuilder.Signals;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// A screen that plays a video through the object's VideoPlayer, from a video asset or a URL.
    /// A bool signal can play (true) and pause (false) it.
    /// </summary>
    [RequireComponent(typeof(VideoPlayer))]
    public class VideoScreenData : ScreenData
    {
        #region Fields
        [JsonProperty]
        private string m_AssetGuid = Guid.Empty.ToString();

        [JsonProperty]
        private string m_VideoUrl = "";

        [JsonProperty]
        private bool m_PlayOnStart;

        [JsonProperty]
        private bool m_IsLooping;

        [JsonProperty]
        private SignalConnector m_IsPlayingSignalConnector = new SignalConnector(SignalTypes.BOOL, SignalTypes.BOOL);
        #endregion

        #region Properties
        public string AssetGuid => m_AssetGuid;
        public string VideoUrl => m_VideoUrl;
        public bool PlayOnStart => m_PlayOnStart;
        public bool IsLooping => m_IsLooping;
        public bool IsPlaying => VideoPlayer.isPlaying;
        public SignalConnector IsPlayingSignalConnector => m_IsPlayingSignalConnector;
        /// <summary>
        /// Looked up on every access; RequireComponent keeps a VideoPlayer on the object.
        /// </summary>
        private VideoPlayer VideoPlayer => GetComponent<VideoPlayer>();
        #endregion

        #region Methods - Public
        /// <summary>
        /// Chooses the video asset and points the VideoPlayer at its file.
        /// </summary>
        public void SetAsset(Guid videoAssetId)
        {
            // The id is stored even when no asset has it; the player's url then stays as it was.
            m_AssetGuid = videoAssetId.ToString();
            // Only the player's url takes the asset's file; m_VideoUrl is left untouched, and
            // ApplyLoadedData sets the player from m_VideoUrl.
            Asset asset = AssetDatabase.Instance.Search(videoAssetId);
            if (asset != null)
                VideoPlayer.url = asset.Url;
        }

        public void ChangeVideoUrl(string url)
        {
            m_VideoUrl = url;
            VideoPlayer.url = url;
        }

        public void ChangePlayOnStart(bool playOnStart)
        {
            m_PlayOnStart = playOnStart;
            VideoPlayer.playOnAwake = playOnStart;
        }

        public void ChangeIsLooping(bool isLooping)
        {
            m_IsLooping = isLooping;
            VideoPlayer.isLooping = isLooping;
        }

        /// <summary>
        /// Jumps to the time in seconds.
        /// </summary>
        public void ChangeTime(float time)
        {
            // The time is set on the player only and is not saved.
            VideoPlayer.time = time;
        }

        public void Play()
        {
            VideoPlayer.Play();
        }

        public void Pause()
        {
            VideoPlayer.Pause();
        }

        public void Stop()
        {
            VideoPlayer.Stop();
        }
        #endregion

        #region Methods - Protected
        protected override void ApplyLoadedData()
        {
            ChangeVideoUrl(m_VideoUrl);
            ChangePlayOnStart(m_PlayOnStart);
            ChangeIsLooping(m_IsLooping);
        }
        #endregion

        #region Methods - Private
        private void Awake()
        {
            ApplyLoadedData();
            m_IsPlayingSignalConnector.Connect(value =>
            {
                // Convert.ToBoolean accepts bools, numbers and "true"/"false" strings; a null
                // value gives false, so it pauses.
                if (Convert.ToBoolean(value))
                {
                    Play();
                }
                else
                {
                    Pause();
                }
            });
        }

        private void OnDestroy()
        {
            // Pairs with the Connect in Awake, so the callback stops reaching this destroyed
            // component.
            m_IsPlayingSignalConnector.Disconnect();
        }
        #endregion
    }
}
