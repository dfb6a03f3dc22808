using UnityEngine;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// A component of an object's data; its fields marked [JsonProperty] are saved with the
    /// location.
    /// </summary>
    public abstract class DataComponentBase : MonoBehaviour
    {
        /// <summary>
        /// Called when the component's inspector opens.
        /// </summary>
        public virtual void OnInspectorOpened()
        {
        }

        /// <summary>
        /// Called when the component's inspector closes.
        /// </summary>
        public virtual void OnInspectorClosed()
        {
        }
    }
}
