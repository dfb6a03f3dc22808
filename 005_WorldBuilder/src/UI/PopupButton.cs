using System;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A button of a popup. onClick is read when the button is clicked, so it may be set after
    /// the popup is shown.
    /// </summary>
    public class PopupButton
    {
        public string label;
        public PopupButtonType type;
        public Action onClick;
    }
}
