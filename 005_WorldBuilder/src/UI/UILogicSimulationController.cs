using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The toolbar's logic simulation switch. Placeholder: the logic issue writes the real one.
    /// </summary>
    public class UILogicSimulationController : MonoBehaviour
    {
        public void Setup(VisualElement toolbar)
        {
        }
    }
}
