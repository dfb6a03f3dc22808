using System.Runtime.Serialization;
using Newtonsoft.Json;
using UnityEngine;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// The object's place in the world: position, rotation (degrees) and scale are its transform's,
    /// and the centre offset is the point of the object counted as its centre. The transform's
    /// values are taken into the saved fields just before saving, since tools move it directly.
    /// </summary>
    public class TransformData : DataComponentBase
    {
        #region Fields
        [JsonProperty]
        private Vector3 m_Position = Vector3.zero;

        [JsonProperty]
        private Vector3 m_Rotation = Vector3.zero;

        [JsonProperty]
        private Vector3 m_Scale = Vector3.one;

        [JsonProperty]
        private Vector3 m_CenterOffset = Vector3.zero;
        #endregion

        #region Properties
        public Vector3 WorldPosition => transform.position;
        public Vector3 Rotation => transform.eulerAngles;
        public Vector3 Scale => transform.localScale;
        public Vector3 CenterOffset => m_CenterOffset;
        #endregion

        #region Methods - Public
        public void ChangePosition(Vector3 worldPosition)
        {
            transform.position = worldPosition;
        }

        public void ChangeRotation(Vector3 eulerAngles)
        {
            transform.rotation = Quaternion.Euler(eulerAngles);
        }

        public void ChangeScale(Vector3 scale)
        {
            transform.localScale = scale;
        }

        public void ChangeCenterOffset(Vector3 centerOffset)
        {
            m_CenterOffset = centerOffset;
        }
        #endregion

        #region Methods - Protected
        protected override void ApplyLoadedData()
        {
            ChangePosition(m_Position);
            ChangeRotation(m_Rotation);
            ChangeScale(m_Scale);
        }
        #endregion

        #region Methods - Private
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            m_Position = WorldPosition;
            m_Rotation = Rotation;
            m_Scale = Scale;
        }
        #endregion
    }
}
