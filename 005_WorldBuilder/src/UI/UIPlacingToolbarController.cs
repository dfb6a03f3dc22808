using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The location view's placing toolbar. Placeholder: the assets-UI issue writes the real one.
    /// </summary>
    public class UIPlacingToolbarController : MonoBehaviour
    {
        public void Setup(VisualElement pageRoot)
        {
        }
    }
}
