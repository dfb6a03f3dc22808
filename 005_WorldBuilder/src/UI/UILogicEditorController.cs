// Placeholder: the logic helper's UILogicEditorController replaces this file.
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Placeholder of the side bar page that the side bar calls; the page stays empty.
    /// </summary>
    public class UILogicEditorController : MonoBehaviour
    {
        public void BuildPage(bool open, VisualElement pageRoot)
        {
        }
    }
}
