/*
 * Creates a ScrollView in the given scroll mode and sets its name and tooltip. The styles value is
 * read as a bit set, so Thin | DontDrawBorder adds both classes and the default, Thin, adds only
 * the thin class.
 */
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds scroll views and adds them to their parent; each style flag adds its style class.
    /// </summary>
    public class UIScrollViewFactory
    {
        private const string THIN_STYLE_NAME = "scroll-view-thin";
        private const string DONT_DRAW_BORDER_STYLE_NAME = "scroll-view-no-border";

        public ScrollView CreateScrollView(VisualElement parent, ScrollViewMode scrollViewMode, ScrollViewStyles style = ScrollViewStyles.Thin, string name = "", string tooltip = "")
        {
            ScrollView scrollView = new ScrollView(scrollViewMode);
            scrollView.name = name;
            scrollView.tooltip = tooltip;

            // Tested bit by bit, so a style value with neither flag set adds no class.
            if ((style & ScrollViewStyles.Thin) != 0)
                scrollView.AddToClassList(THIN_STYLE_NAME);
            if ((style & ScrollViewStyles.DontDrawBorder) != 0)
                scrollView.AddToClassList(DONT_DRAW_BORDER_STYLE_NAME);

            // With a null parent the view is returned unattached, and the caller must add it
            // somewhere.
            parent?.Add(scrollView);
            return scrollView;
        }
    }
}
