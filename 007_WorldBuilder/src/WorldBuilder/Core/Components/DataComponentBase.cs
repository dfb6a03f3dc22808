using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using WorldBuilder.Signals;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// A component of an object's data; its fields marked [JsonProperty] are saved with the
    /// location.
    /// </summary>
    public abstract class DataComponentBase : MonoBehaviour
    {
        #region Methods - Public
        public virtual void OnInspectorOpened()
        {
        }

        public virtual void OnInspectorClosed()
        {
        }

        /// <summary>
        /// Takes the saved fields of a copy read from the location's file (the serializer makes it
        /// without an object, so it drives nothing), the same fields the serializer writes, and
        /// applies them. Signal connectors keep their receivers and take the copy's links.
        /// </summary>
        public void LoadFrom(DataComponentBase savedData)
        {
            foreach (FieldInfo fieldInfo in GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                if (fieldInfo.GetCustomAttributes(typeof(JsonPropertyAttribute), false).Length == 0)
                {
                    continue;
                }
                object savedValue = fieldInfo.GetValue(savedData);
                if (fieldInfo.GetValue(this) is SignalConnector connector && savedValue is SignalConnector savedConnector)
                {
                    connector.TakeLinksFrom(savedConnector);
                }
                else
                {
                    fieldInfo.SetValue(this, savedValue);
                }
            }
            ApplyLoadedData();
        }
        #endregion

        #region Methods - Protected
        /// <summary>
        /// Called once loaded fields are set, to hand them on to what the component drives.
        /// </summary>
        protected virtual void ApplyLoadedData()
        {
        }
        #endregion
    }
}
