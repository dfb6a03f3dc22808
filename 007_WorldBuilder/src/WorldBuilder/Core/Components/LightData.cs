/*
 * Keeps colour, range, intensity and the shadow choice as saved fields and mirrors them onto the
 * required Light; each Change method sets the field, then the Light property. Awake reads the
 * fields from the Light and links both float connectors to ChangeRange and ChangeIntensity.
 * OnDestroy unlinks them. After a load, ApplyLoadedData pushes the loaded fields through the same
 * Change methods, so the Light matches the saved data.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using WorldBuilder.Signals;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// The values of the object's light, which it hands on to the Light component. The range and
    /// the intensity can follow float signals.
    /// </summary>
    [RequireComponent(typeof(Light))]
    public class LightData : DataComponentBase
    {
        #region Fields
        [JsonProperty]
        private Color m_Color = Color.white;

        [JsonProperty]
        private float m_Range = 10f;

        [JsonProperty]
        private float m_Intensity = 1f;

        [JsonProperty]
        private bool m_IsShadowEnabled;

        /// <summary>
        /// A load keeps this connector object and takes only the saved links, so the receiver wired
        /// in Awake survives it.
        /// </summary>
        [JsonProperty]
        private SignalConnector m_RangeSignalConnector = new SignalConnector(SignalTypes.FLOAT, 0);

        [JsonProperty]
        private SignalConnector m_IntensitySignalConnector = new SignalConnector(SignalTypes.FLOAT, 0);
        #endregion

        #region Properties
        public Color Color => m_Color;
        public float Range => m_Range;
        public float Intensity => m_Intensity;
        public bool IsShadowEnabled => m_IsShadowEnabled;
        public SignalConnector RangeSignalConnector => m_RangeSignalConnector;
        public SignalConnector IntensitySignalConnector => m_IntensitySignalConnector;
        /// <summary>
        /// Looked up on every access; RequireComponent ensures the object has a Light.
        /// </summary>
        private Light Light => GetComponent<Light>();
        #endregion

        #region Methods - Public
        public void ChangeColor(Color color)
        {
            m_Color = color;
            Light.color = color;
        }

        public void ChangeRange(float range)
        {
            m_Range = range;
            Light.range = range;
        }

        public void ChangeIntensity(float intensity)
        {
            m_Intensity = intensity;
            Light.intensity = intensity;
        }

        public void ChangeIsShadowEnabled(bool isShadowEnabled)
        {
            m_IsShadowEnabled = isShadowEnabled;
            // True gives Soft and false gives None. A Light with Hard shadows is read in Awake as
            // enabled and turns Soft once this runs, for example on load.
            Light.shadows = isShadowEnabled ? LightShadows.Soft : LightShadows.None;
        }
        #endregion

        #region Methods - Protected
        protected override void ApplyLoadedData()
        {
            ChangeColor(m_Color);
            ChangeRange(m_Range);
            ChangeIntensity(m_Intensity);
            ChangeIsShadowEnabled(m_IsShadowEnabled);
        }
        #endregion

        #region Methods - Private
        /// <summary>
        /// A light that the object brought along keeps its values.
        /// </summary>
        private void Awake()
        {
            m_Color = Light.color;
            m_Range = Light.range;
            m_Intensity = Light.intensity;
            m_IsShadowEnabled = Light.shadows != LightShadows.None;
            // A signal value such as an int 3 or a double 2.5 is turned into a float, then set on
            // both the field and the Light.
            m_RangeSignalConnector.Connect(value => ChangeRange(Convert.ToSingle(value)));
            m_IntensitySignalConnector.Connect(value => ChangeIntensity(Convert.ToSingle(value)));
        }

        private void OnDestroy()
        {
            m_RangeSignalConnector.Disconnect();
            m_IntensitySignalConnector.Disconnect();
        }
        #endregion
    }
}
