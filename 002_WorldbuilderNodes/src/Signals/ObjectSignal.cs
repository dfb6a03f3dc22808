using System;
using Newtonsoft.Json;
using WorldBuilder.Core.Components;

namespace WorldBuilder.Signals
{
    /// <summary>
    /// A signal holding a scene object. The default object is saved by its id and looked up in the
    /// scene; until the first change the value is the default object.
    /// </summary>
    public class ObjectSignal : SignalBase
    {
        #region Fields
        [JsonProperty]
        private Guid m_DefaultValueGuid;

        private ObjectIdentifierData m_Value;
        private bool m_ValueChanged;
        #endregion

        #region Events
        public event Action<ObjectIdentifierData, ObjectIdentifierData> OnValueChanged;
        #endregion

        #region Properties
        public override SignalTypes SignalType => SignalTypes.OBJECT;
        public ObjectIdentifierData Value => m_ValueChanged ? m_Value : DefaultValue;

        public ObjectIdentifierData DefaultValue =>
            m_DefaultValueGuid == Guid.Empty ? null : ObjectManager.Instance?.GetObjectIdentifierData(m_DefaultValueGuid);
        #endregion

        #region Constructors
        public ObjectSignal(string name, bool alwaysInvoke) : base(name, alwaysInvoke)
        {
        }
        #endregion

        #region Methods - Public
        /// <summary>
        /// Raises OnValueChanged when the object changes, or on every call when AlwaysInvoke is set.
        /// </summary>
        public void ChangeValue(ObjectIdentifierData value)
        {
            ObjectIdentifierData oldValue = Value;
            m_Value = value;
            m_ValueChanged = true;
            if (AlwaysInvoke || oldValue != value)
            {
                OnValueChanged?.Invoke(oldValue, value);
                NotifyValueChanged(value);
            }
        }

        public void SetDefaultValue(ObjectIdentifierData value)
        {
            m_DefaultValueGuid = value == null ? Guid.Empty : value.Guid;
        }

        public void SetToDefaultValue()
        {
            ChangeValue(DefaultValue);
        }
        #endregion
    }
}
