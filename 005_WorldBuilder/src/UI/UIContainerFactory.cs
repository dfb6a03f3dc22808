/*
 * Creates a VisualElement, gives it a name and tooltip, turns ContainerStyles flags into a flex
 * direction and style classes, and attaches it to the parent if there is one. Flags are combined
 * with bitwise OR and each style flag is tested on its own, so any mix of classes can be added in
 * one call.
 */
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds plain containers and adds them to their parent. The direction flags set the
    /// container's flex direction; every other flag adds its style class.
    /// </summary>
    public class UIContainerFactory
    {
        /// <summary>
        /// Each string must match a class selector in the stylesheets, or the flag adds a class
        /// that styles nothing.
        /// </summary>
        private const string TOP_STYLE_NAME = "container-top";
        private const string BOTTOM_STYLE_NAME = "container-bottom";
        private const string FILL_HORIZONTAL_STYLE_NAME = "container-fill-horizontal";
        private const string GROW_VERTICALLY_STYLE_NAME = "container-grow-vertically";
        private const string SCROLL_STYLE_NAME = "container-scroll";
        private const string TRANSLUCENT_STYLE_NAME = "container-translucent";
        private const string BACKGROUND_INDENTED_STYLE_NAME = "container-background-indented";
        private const string INSPECTOR_ITEM_STYLE_NAME = "container-inspector-item";
        private const string ROW_GENERAL_CENTER_STYLE_NAME = "container-row-general-center";
        private const string FILTER_BAR_STYLE_NAME = "container-filter-bar";
        private const string BACKGROUND_DARKER_STYLE_NAME = "container-background-darker";
        private const string ROUNDED_BORDER_STYLE_NAME = "container-rounded-border-dark-background-shadow-horizontal-padding-scroll";
        private const string BORDER_BOX_STYLE_NAME = "container-border-box-padding-around-frosted-glass";

        /// <summary>
        /// Name and tooltip default to empty strings. A container is built on every call, never
        /// reused.
        /// </summary>
        public VisualElement CreateContainer(VisualElement parent, ContainerStyles styles = ContainerStyles.None, string name = "", string tooltip = "")
        {
            VisualElement container = new VisualElement();
            container.name = name;
            container.tooltip = tooltip;

            // If both direction flags are set, horizontal wins. If neither is set, flexDirection
            // stays unset and the element keeps the direction its stylesheets give it.
            if (IsStyle(ContainerStyles.HorizontalDirection, styles))
                container.style.flexDirection = FlexDirection.Row;
            else if (IsStyle(ContainerStyles.VerticalDirection, styles))
                container.style.flexDirection = FlexDirection.Column;

            // The order of these calls only sets the order of the classes in the list. Each one
            // adds its class only when its own flag is present.
            AddStyleClass(container, ContainerStyles.Top, styles, TOP_STYLE_NAME);
            AddStyleClass(container, ContainerStyles.Bottom, styles, BOTTOM_STYLE_NAME);
            AddStyleClass(container, ContainerStyles.FillHorizontal, styles, FILL_HORIZONTAL_STYLE_NAME);
            AddStyleClass(container, ContainerStyles.GrowVertically, styles, GROW_VERTICALLY_STYLE_NAME);
            AddStyleClass(container, ContainerStyles.Scroll, styles, SCROLL_STYLE_NAME);
            AddStyleClass(container, ContainerStyles.Translucent, styles, TRANSLUCENT_STYLE_NAME);
            AddStyleClass(container, ContainerStyles.BackgroundIndented, styles, BACKGROUND_INDENTED_STYLE_NAME);
            AddStyleClass(container, ContainerStyles.InspectorItem, styles, INSPECTOR_ITEM_STYLE_NAME);
            AddStyleClass(container, ContainerStyles.ROW_GENERAL_CENTER_STYLE, styles, ROW_GENERAL_CENTER_STYLE_NAME);
            AddStyleClass(container, ContainerStyles.FILTER_BAR, styles, FILTER_BAR_STYLE_NAME);
            AddStyleClass(container, ContainerStyles.BACKGROUND_DARKER, styles, BACKGROUND_DARKER_STYLE_NAME);
            AddStyleClass(container, ContainerStyles.ROUNDED_BORDER_DARK_BACKGROUND_SHADOW_HORIZONTAL_PADDING_SCROLL, styles, ROUNDED_BORDER_STYLE_NAME);
            AddStyleClass(container, ContainerStyles.BORDER_BOX_PADDING_AROUND_FROSTED_GLASS, styles, BORDER_BOX_STYLE_NAME);

            // With a null parent the container comes back unattached, for the caller to place.
            parent?.Add(container);
            return container;
        }

        private bool IsStyle(ContainerStyles checkStyle, ContainerStyles styles)
        {
            // Any shared bit counts, so a check value made of several bits matches when just one
            // of them is set. A check value of zero never matches.
            return (styles & checkStyle) != 0;
        }

        private void AddStyleClass(VisualElement container, ContainerStyles checkStyle, ContainerStyles styles, string className)
        {
            if (IsStyle(checkStyle, styles))
                container.AddToClassList(className);
        }
    }
}
