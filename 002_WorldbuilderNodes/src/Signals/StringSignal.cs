using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace WorldBuilder.Signals
{
    /// <summary>
    /// A signal holding a string. ChangeValue raises OnValueChanged with the old and the new value.
    /// </summary>
    public class StringSignal : SignalBase
    {
        #region Fields
        [JsonProperty]
        private string m_DefaultValue = "";

        private string m_Value = "";
        #endregion

        #region Events
        public event Action<string, string> OnValueChanged;
        #endregion

        #region Properties
        public override SignalTypes SignalType => SignalTypes.STRING;
        public string Value => m_Value;
        public string DefaultValue => m_DefaultValue;
        #endregion

        #region Constructors
        public StringSignal(string name, bool alwaysInvoke) : base(name, alwaysInvoke)
        {
        }
        #endregion

        #region Methods - Public
        /// <summary>
        /// Raises OnValueChanged when the value changes, or on every call when AlwaysInvoke is set.
        /// </summary>
        public void ChangeValue(string value)
        {
            string oldValue = m_Value;
            m_Value = value;
            if (AlwaysInvoke || !EqualityComparer<string>.Default.Equals(oldValue, value))
            {
                OnValueChanged?.Invoke(oldValue, value);
                NotifyValueChanged(value);
            }
        }

        public void SetDefaultValue(string value)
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
