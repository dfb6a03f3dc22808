using Newtonsoft.Json;
using UnityEngine;
using WorldBuilder.Signals;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// A box zone that objects can enter: its width, height and depth size the object's box
    /// collider. Its object signal connector names the signals for the object in the zone.
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    public class TriggerZoneData : DataComponentBase
    {
        #region Fields
        [JsonProperty]
        private float m_Width = 1f;

        [JsonProperty]
        private float m_Height = 1f;

        [JsonProperty]
        private float m_Depth = 1f;

        [JsonProperty]
        private SignalConnector m_ObjectSignalConnector = new SignalConnector(0, SignalTypes.OBJECT);
        #endregion

        #region Properties
        public float Width => m_Width;
        public float Height => m_Height;
        public float Depth => m_Depth;
        public SignalConnector ObjectSignalConnector => m_ObjectSignalConnector;
        #endregion

        #region Methods - Public
        /// <summary>
        /// x is the width, y the height and z the depth.
        /// </summary>
        public void ChangeSize(Vector3 size)
        {
            m_Width = size.x;
            m_Height = size.y;
            m_Depth = size.z;
            GetComponent<BoxCollider>().size = size;
        }
        #endregion

        #region Methods - Protected
        protected override void ApplyLoadedData()
        {
            ChangeSize(new Vector3(m_Width, m_Height, m_Depth));
        }
        #endregion

        #region Methods - Private
        private void Awake()
        {
            ApplyLoadedData();
        }
        #endregion
    }
}
