using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds labels and adds them to their parent; each style flag adds its style class.
    /// </summary>
    public class UILabelFactory
    {
        private const string FANCY_LABEL_STYLE_NAME = "label-fancy";
        private const string HEADER1_LABEL_STYLE_NAME = "label-header1";
        private const string INSPECTOR_DESC_LABEL_STYLE_NAME = "label-inspector-desc";
        private const string BACK_VIEW_INDEX1_LABEL_STYLE_NAME = "label-back-view-index1";
        private const string BOLD_LABEL_STYLE_NAME = "label-bold";
        private const string CENTERED_LABEL_STYLE_NAME = "label-centered";

        /// <summary>
        /// A null parent leaves the label for the caller to place.
        /// </summary>
        public Label CreateLabel(VisualElement parent, string text, LabelStyles styles = LabelStyles.Normal, string name = "", string tooltip = "")
        {
            Label label = new Label(text);
            label.name = name;
            label.tooltip = tooltip;
            AddStyleClasses(label, styles);

            parent?.Add(label);
            return label;
        }

        /// <summary>
        /// Gives an element the classes of the label styles, also used for the labels of other
        /// fields.
        /// </summary>
        public static void AddStyleClasses(VisualElement label, LabelStyles styles)
        {
            if (IsStyle(LabelStyles.Fancy, styles))
                label.AddToClassList(FANCY_LABEL_STYLE_NAME);
            if (IsStyle(LabelStyles.Header1, styles))
                label.AddToClassList(HEADER1_LABEL_STYLE_NAME);
            if (IsStyle(LabelStyles.InspectorDesc, styles))
                label.AddToClassList(INSPECTOR_DESC_LABEL_STYLE_NAME);
            if (IsStyle(LabelStyles.BackViewIndex1, styles))
                label.AddToClassList(BACK_VIEW_INDEX1_LABEL_STYLE_NAME);
            if (IsStyle(LabelStyles.Bold, styles))
                label.AddToClassList(BOLD_LABEL_STYLE_NAME);
            if (IsStyle(LabelStyles.CENTERED, styles))
                label.AddToClassList(CENTERED_LABEL_STYLE_NAME);
        }

        private static bool IsStyle(LabelStyles checkStyle, LabelStyles styles)
        {
            return (styles & checkStyle) != 0;
        }
    }
}
