using UnityEngine;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// A component of an object's data; its fields marked [JsonProperty] are saved with the
    /// location.
    /// </summary>
    public abstract class DataComponentBase : MonoBehaviour
    {
    }
}
