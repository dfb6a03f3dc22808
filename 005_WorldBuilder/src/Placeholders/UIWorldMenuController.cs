// Placeholder until the world helper brings 005_WorldBuilder/src/UI/UIWorldMenuController.cs into the build: delete this file then.
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Placeholder of the side bar page that the side bar calls; the page stays empty.
    /// </summary>
    public class UIWorldMenuController : MonoBehaviour
    {
        public void BuildPage(bool open, VisualElement pageRoot)
        {
        }
    }
}
