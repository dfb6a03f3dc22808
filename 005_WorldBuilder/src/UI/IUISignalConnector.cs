using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The element that links a value to signals.
    /// </summary>
    public interface IUISignalConnector
    {
        VisualElement Root { get; }
    }
}
