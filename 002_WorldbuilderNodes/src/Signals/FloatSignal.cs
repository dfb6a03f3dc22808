using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace WorldBuilder.Signals
{
    /// <summary>
    /// A signal holding a float. ChangeValue raises OnValueChanged with the old and the new value.
    /// </summary>
    public class FloatSignal : SignalBase
    {
        #region Fields
        [JsonProperty]
        private float m_DefaultValue = 0f;

        private float m_Value = 0f;
        #endregion

        #region Events
        public event Action<float, float> OnValueChanged;
        #endregion

        #region Properties
        public override SignalTypes SignalType => SignalTypes.FLOAT;
        public float Value => m_Value;
        public float DefaultValue => m_DefaultValue;
        #endregion

        #region Constructors
        public FloatSignal(string name, bool alwaysInvoke) : base(name, alwaysInvoke)
        {
        }
        #endregion

        #region Methods - Public
        /// <summary>
        /// Raises OnValueChanged when the value changes, or on every call when AlwaysInvoke is set.
        /// </summary>
        public void ChangeValue(float value)
        {
            float oldValue = m_Value;
            m_Value = value;
            if (AlwaysInvoke || !EqualityComparer<float>.Default.Equals(oldValue, value))
            {
                OnValueChanged?.Invoke(oldValue, value);
                NotifyValueChanged(value);
            }
        }

        public void SetDefaultValue(float value)
        {
            m_DefaultValue = value;
        }

        public void SetToDefaultValue()
        {
            ChangeValue(m_DefaultValue);
        }
        #endregion

        #region Methods - Private
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            m_Value = m_DefaultValue;
        }
        #endregion
    }
}
