using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace WorldBuilder.Signals
{
    /// <summary>
    /// A signal holding a int. ChangeValue raises OnValueChanged with the old and the new value.
    /// </summary>
    public class IntSignal : SignalBase
    {
        #region Fields
        [JsonProperty]
        private int m_DefaultValue = 0;

        private int m_Value = 0;
        #endregion

        #region Events
        public event Action<int, int> OnValueChanged;
        #endregion

        #region Properties
        public override SignalTypes SignalType => SignalTypes.INT;
        public int Value => m_Value;
        public int DefaultValue => m_DefaultValue;
        #endregion

        #region Constructors
        public IntSignal(string name, bool alwaysInvoke) : base(name, alwaysInvoke)
        {
        }
        #endregion

        #region Methods - Public
        /// <summary>
        /// Raises OnValueChanged when the value changes, or on every call when AlwaysInvoke is set.
        /// </summary>
        public void ChangeValue(int value)
        {
            int oldValue = m_Value;
            m_Value = value;
            if (AlwaysInvoke || !EqualityComparer<int>.Default.Equals(oldValue, value))
            {
                OnValueChanged?.Invoke(oldValue, value);
                NotifyValueChanged(value);
            }
        }

        public void SetDefaultValue(int value)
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
