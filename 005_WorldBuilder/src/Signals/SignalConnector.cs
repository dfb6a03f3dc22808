using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WorldBuilder.Signals
{
    /// <summary>
    /// Links a value of a data component to signals: the incoming signals set the value, the
    /// outgoing ones receive it. The ids of the linked signals are saved with the component; the
    /// component connects a receiver that gets each new value of an incoming signal.
    /// </summary>
    public class SignalConnector
    {
        #region Fields
        [JsonProperty]
        private HashSet<string> m_IncomingSignalGuids = new HashSet<string>();

        [JsonProperty]
        private HashSet<string> m_OutgoingSignalGuids = new HashSet<string>();

        private readonly SignalTypes m_AllowedIncomingTypes;
        private readonly SignalTypes m_AllowedOutgoingTypes;
        private Action<object> m_OnIncomingValue;
        #endregion

        #region Properties
        public SignalTypes AllowedIncomingTypes => m_AllowedIncomingTypes;
        public SignalTypes AllowedOutgoingTypes => m_AllowedOutgoingTypes;
        public HashSet<string> IncomingSignalGuids => m_IncomingSignalGuids;
        public HashSet<string> OutgoingSignalGuids => m_OutgoingSignalGuids;
        #endregion

        #region Constructors
        public SignalConnector(SignalTypes allowedIncomingTypes, SignalTypes allowedOutgoingTypes)
        {
            m_AllowedIncomingTypes = allowedIncomingTypes;
            m_AllowedOutgoingTypes = allowedOutgoingTypes;
        }
        #endregion

        #region Methods - Public
        public void AddIncoming(Guid signalId)
        {
            m_IncomingSignalGuids.Add(signalId.ToString());
        }

        public void RemoveIncoming(Guid signalId)
        {
            m_IncomingSignalGuids.Remove(signalId.ToString());
        }

        public void AddOutgoing(Guid signalId)
        {
            m_OutgoingSignalGuids.Add(signalId.ToString());
        }

        public void RemoveOutgoing(Guid signalId)
        {
            m_OutgoingSignalGuids.Remove(signalId.ToString());
        }

        /// <summary>
        /// From now on the receiver gets the new value of each incoming signal when it changes.
        /// </summary>
        public void Connect(Action<object> onIncomingValue)
        {
            Disconnect();
            m_OnIncomingValue = onIncomingValue;
            SignalBase.OnAnyValueChanged += OnSignalValueChanged;
        }

        public void Disconnect()
        {
            SignalBase.OnAnyValueChanged -= OnSignalValueChanged;
            m_OnIncomingValue = null;
        }

        /// <summary>
        /// Takes the linked signals of a loaded copy; the receiver and the allowed types stay.
        /// </summary>
        public void TakeLinksFrom(SignalConnector loaded)
        {
            m_IncomingSignalGuids = new HashSet<string>(loaded.m_IncomingSignalGuids);
            m_OutgoingSignalGuids = new HashSet<string>(loaded.m_OutgoingSignalGuids);
        }
        #endregion

        #region Methods - Private
        private void OnSignalValueChanged(SignalBase signal, object newValue)
        {
            if (m_IncomingSignalGuids.Contains(signal.Id.ToString()))
            {
                m_OnIncomingValue?.Invoke(newValue);
            }
        }
        #endregion
    }
}
