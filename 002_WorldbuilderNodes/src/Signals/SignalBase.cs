using System;
using Newtonsoft.Json;

namespace WorldBuilder.Signals
{
    /// <summary>
    /// A named value of a location that logic and components read and write.
    /// </summary>
    public abstract class SignalBase
    {
        /// <summary>
        /// Raised by every signal whose value changed, with the signal and its new value; signal
        /// connectors listen to it.
        /// </summary>
        public static event Action<SignalBase, object> OnAnyValueChanged;

        [JsonProperty]
        protected Guid m_Id = Guid.NewGuid();

        public Guid Id => m_Id;

        /// <summary>
        /// A signal calls this each time its value changes.
        /// </summary>
        protected void NotifyValueChanged(object newValue)
        {
            OnAnyValueChanged?.Invoke(this, newValue);
        }
    }
}
