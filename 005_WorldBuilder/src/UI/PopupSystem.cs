using System;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins.UI;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Shows popups over the screen: a window over a layer that blocks the screen below, whose
    /// buttons close it.
    /// </summary>
    public class PopupSystem : MonoBehaviour, IPopupSystem
    {
        #region Serialized Fields
        [SerializeField] private UIDocument m_Document;
        #endregion

        #region Methods - Public
        public VisualElement ShowOkPopup(string title, string message)
        {
            VisualElement layer = new VisualElement { name = "PopupLayer" };
            VisualElement window = new VisualElement { name = "Popup" };
            window.Add(new Label(title) { name = "PopupTitle" });
            window.Add(new Label(message) { name = "PopupMessage" });
            window.Add(new Button(layer.RemoveFromHierarchy) { name = "PopupOkButton", text = "OK" });
            layer.Add(window);
            m_Document.rootVisualElement.Add(layer);
            return window;
        }

        /// <summary>
        /// Either button closes the popup, then runs its action.
        /// </summary>
        public VisualElement ShowYesNoPopup(string title, string message, Action onYes, Action onNo = null)
        {
            VisualElement layer = new VisualElement { name = "PopupLayer" };
            VisualElement window = new VisualElement { name = "Popup" };
            window.Add(new Label(title) { name = "PopupTitle" });
            window.Add(new Label(message) { name = "PopupMessage" });
            window.Add(new Button(() => { layer.RemoveFromHierarchy(); onYes?.Invoke(); }) { name = "PopupYesButton", text = "Yes" });
            window.Add(new Button(() => { layer.RemoveFromHierarchy(); onNo?.Invoke(); }) { name = "PopupNoButton", text = "No" });
            layer.Add(window);
            m_Document.rootVisualElement.Add(layer);
            return window;
        }
        #endregion
    }
}
