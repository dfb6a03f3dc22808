// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): an element whose content
// can scroll; nothing is laid out, so it holds its content itself.
namespace UnityEngine.UIElements
{
    public partial class ScrollView : VisualElement
    {
        public ScrollView() : this(ScrollViewMode.Vertical) { }

        public ScrollView(ScrollViewMode scrollViewMode) { }

        public ScrollerVisibility horizontalScrollerVisibility { get; set; }
    }
}
