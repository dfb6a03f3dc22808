/*
 * Creates a Toggle, sets its text, tooltip and initial value, attaches it to an optional parent
 * and picks a USS look from the ToggleStyles flags.
 */
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    public class UIToggleFactory
    {
        private const string STANDARD_TOGGLE_STYLE_NAME = "toggle-standard";
        private const string FANCY_TOGGLE_STYLE_NAME = "toggle-fancy";
        private const string LEFT_TOGGLE_STYLE_NAME = "toggle-left";



        public Toggle CreateToggle(VisualElement parent, string labelText, bool startValue, ToggleStyles styles = ToggleStyles.Standard, string name = "", string tooltip="")
        {
            Toggle toggle = new Toggle();
            toggle.name = name;
            toggle.text = labelText;
            toggle.tooltip = tooltip;
            // Setting the start value without notifying sends no change event for the initial
            // state.
            toggle.SetValueWithoutNotify(startValue);

            parent?.Add(toggle);

            // Standard takes priority over Fancy. StandardLeft is checked only inside the standard
            // branch, so it adds the left class only when the Standard bits also match.
            if (IsStyle(ToggleStyles.Standard, styles))
            {
                toggle.AddToClassList(STANDARD_TOGGLE_STYLE_NAME);
                if (IsStyle(ToggleStyles.StandardLeft, styles))
                    toggle.AddToClassList(LEFT_TOGGLE_STYLE_NAME);
            }
            else if (IsStyle(ToggleStyles.Fancy, styles))
                toggle.AddToClassList(FANCY_TOGGLE_STYLE_NAME);

            return toggle;
        }

        private bool IsStyle(ToggleStyles checkStyle, ToggleStyles styles)
        {
            return (styles & checkStyle) != 0;
        }
    }
}
