// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): an element's visibility
// flag and its place among its siblings (the last one is drawn on top).
namespace UnityEngine.UIElements
{
    public partial class VisualElement
    {
        /// <summary>Whether the element is drawn; a hidden element keeps its place.</summary>
        public bool visible { get; set; } = true;

        /// <summary>Moves the element to the end of its parent's children.</summary>
        public void BringToFront()
        {
            VisualElement oldParent = parent;
            oldParent?.Add(this);
        }
    }
}
