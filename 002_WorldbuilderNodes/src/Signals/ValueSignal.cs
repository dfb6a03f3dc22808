using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace WorldBuilder.Signals
{
    /// <summary>
    /// A signal holding a value of type T: the saved default value, and the current value, which
    /// starts at the default. ChangeValue raises OnValueChanged with the old and the new value.
    /// </summary>
    public abstract class ValueSignal<T> : SignalBase
    {
        #region Fields
        [JsonProperty]
        private T m_DefaultValue;

        private T m_Value;
        #endregion

        #region Events
        public event Action<T, T> OnValueChanged;
        #endregion

        #region Properties
        public T Value => m_Value;
        public T DefaultValue => m_DefaultValue;
        #endregion

        #region Constructors
        protected ValueSignal(string name, bool alwaysInvoke, T initialValue) : base(name, alwaysInvoke)
        {
            m_DefaultValue = initialValue;
            m_Value = initialValue;
        }
        #endregion

        #region Methods - Public
        /// <summary>
        /// Raises OnValueChanged when the value changes, or on every call when AlwaysInvoke is set.
        /// </summary>
        public void ChangeValue(T value)
        {
            T oldValue = m_Value;
            m_Value = value;
            if (AlwaysInvoke || !EqualityComparer<T>.Default.Equals(oldValue, value))
            {
                OnValueChanged?.Invoke(oldValue, value);
                NotifyValueChanged(value);
            }
        }

        public void SetDefaultValue(T value)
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
