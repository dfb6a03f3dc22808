using System;
using Newtonsoft.Json;

namespace WorldBuilder.Signals
{
    /// <summary>
    /// A named value of a location that logic and components read and write. The fields marked
    /// [JsonProperty] are saved with the location's data; the current value is not saved and starts
    /// at the default value.
    /// </summary>
    public abstract class SignalBase
    {
        /// <summary>
        /// Raised by every signal whose value changed, with the signal and its new value; signal
        /// connectors listen to it.
        /// </summary>
        public static event Action<SignalBase, object> OnAnyValueChanged;

        #region Fields
        [JsonProperty]
        private Guid m_Id = Guid.NewGuid();

        [JsonProperty]
        private string m_Name;

        [JsonProperty]
        private bool m_AlwaysInvoke;
        #endregion

        #region Properties
        public Guid Id => m_Id;
        public string Name => m_Name;

        /// <summary>
        /// When set, a change event is raised on every write, also when the value stays the same.
        /// </summary>
        public bool AlwaysInvoke => m_AlwaysInvoke;

        public abstract SignalTypes SignalType { get; }
        #endregion

        #region Constructors
        protected SignalBase(string name, bool alwaysInvoke)
        {
            m_Name = name;
            m_AlwaysInvoke = alwaysInvoke;
        }
        #endregion

        #region Methods - Public
        public void SetName(string name)
        {
            m_Name = name;
        }

        public void SetAlwaysInvoke(bool alwaysInvoke)
        {
            m_AlwaysInvoke = alwaysInvoke;
        }
        #endregion

        #region Methods - Protected
        /// <summary>
        /// A signal calls this each time its value changes.
        /// </summary>
        protected void NotifyValueChanged(object newValue)
        {
            OnAnyValueChanged?.Invoke(this, newValue);
        }
        #endregion
    }
}
