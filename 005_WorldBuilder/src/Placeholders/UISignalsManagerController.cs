// Placeholder until the logic helper brings 005_WorldBuilder/src/Signals/UISignalsManagerController.cs into the build: delete this file then.
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.Signals
{
    /// <summary>
    /// Placeholder of the side bar page that the side bar calls; the page stays empty.
    /// </summary>
    public class UISignalsManagerController : MonoBehaviour
    {
        public void BuildPage(bool open, VisualElement pageRoot)
        {
        }
    }
}
