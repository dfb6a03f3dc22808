// Placeholder until the view helper brings 005_WorldBuilder/src/UI/UILocationViewController.cs into the build: delete this file then.
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Placeholder of the side bar page that the side bar calls; the page stays empty.
    /// </summary>
    public class UILocationViewController : MonoBehaviour
    {
        public void OnMenuOpenClose(bool open, VisualElement pageRoot)
        {
        }
    }
}
