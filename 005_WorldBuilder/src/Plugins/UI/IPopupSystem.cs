using System;
using UnityEngine.UIElements;
using WorldBuilder.UI;

namespace WorldBuilder.Plugins.UI
{
    public interface IPopupSystem
    {
        /// <summary>
        /// Shows a popup with a title, an optional message and the buttons; returns the popup's
        /// content area for the caller's own elements.
        /// </summary>
        VisualElement ShowEmptyPopup(string title, PopupButton[] buttons, string message = "");

        /// <summary>
        /// Shows the message in an error popup with an OK button.
        /// </summary>
        void ShowErrorPopup(string message);

        void ShowYesNoPopup(string title, string message, Action onYes, Action onNo = null);
    }
}
