// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): keyboard focus; the host
// sends a key to the focused element.
namespace UnityEngine.UIElements
{
    public partial class VisualElement
    {
        /// <summary>The element that has keyboard focus, if any.</summary>
        public static VisualElement focusedElement { get; private set; }

        public bool focusable { get; set; }

        /// <summary>Takes keyboard focus when focusable.</summary>
        public void Focus()
        {
            if (focusable)
                focusedElement = this;
        }
    }
}
