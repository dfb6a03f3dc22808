using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Helpers for elements.
    /// </summary>
    public static class UIHelper
    {
        /// <summary>
        /// Enables or disables the element and every element below it.
        /// </summary>
        public static void SetInteractabilityForVisualElementAndAllItsChildren(VisualElement element, bool isInteractable = true)
        {
            element.SetEnabled(isInteractable);
            foreach (VisualElement child in element.Children())
                SetInteractabilityForVisualElementAndAllItsChildren(child, isInteractable);
        }
    }
}
