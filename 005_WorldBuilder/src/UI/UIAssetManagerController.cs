// Placeholder: the assets-UI helper's UIAssetManagerController replaces this file.
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Placeholder of the side bar page that the side bar calls; the page stays empty.
    /// </summary>
    public class UIAssetManagerController : MonoBehaviour
    {
        public void BuildPage(bool open, VisualElement pageRoot)
        {
        }
    }
}
