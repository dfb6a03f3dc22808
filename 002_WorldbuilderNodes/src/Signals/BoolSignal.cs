using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace WorldBuilder.Signals
{
    /// <summary>
    /// A signal holding a bool. ChangeValue raises OnValueChanged with the old and the new value.
    /// </summary>
    public class BoolSignal : SignalBase
    {
        #region Fields
        [JsonProperty]
        private bool m_DefaultValue = false;

        private bool m_Value = false;
        #endregion

        #region Events
        public event Action<bool, bool> OnValueChanged;
        #endregion

        #region Properties
        public override SignalTypes SignalType => SignalTypes.BOOL;
        public bool Value => m_Value;
        public bool DefaultValue => m_DefaultValue;
        #endregion

        #region Constructors
        public BoolSignal(string name, bool alwaysInvoke) : base(name, alwaysInvoke)
        {
        }
        #endregion

        #region Methods - Public
        /// <summary>
        /// Raises OnValueChanged when the value changes, or on every call when AlwaysInvoke is set.
        /// </summary>
        public void ChangeValue(bool value)
        {
            bool oldValue = m_Value;
            m_Value = value;
            if (AlwaysInvoke || !EqualityComparer<bool>.Default.Equals(oldValue, value))
            {
                OnValueChanged?.Invoke(oldValue, value);
                NotifyValueChanged(value);
            }
        }

        public void SetDefaultValue(bool value)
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
