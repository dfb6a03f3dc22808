using System;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins.UI;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Shows popups over the screen: a window with a title, a message or content and a row of
    /// buttons, over a layer that blocks the screen below. A click on a button runs its onClick
    /// and closes the popup.
    /// </summary>
    public class PopupSystem : MonoBehaviour, IPopupSystem
    {
        #region Const Fields
        private const string LAYER_ELEMENT_NAME = "PopupLayer";
        private const string WINDOW_ELEMENT_NAME = "Popup";
        private const string TITLE_ELEMENT_NAME = "PopupTitle";
        private const string MESSAGE_ELEMENT_NAME = "PopupMessage";
        private const string BUTTON_ELEMENT_NAME = "PopupButton";
        private const string OK_BUTTON_ELEMENT_NAME = "PopupOkButton";
        private const string LAYER_STYLE_NAME = "window-darkened-blocking-layer";
        private const string POPUP_STYLE_NAME = "popup";
        private const string ERROR_POPUP_STYLE_NAME = "popup-error";
        private const string BUTTON_STYLE_NAME = "popup-button";
        private const string ERROR_TITLE = "Error";
        private const string OK_LABEL = "OK";
        private const string YES_LABEL = "Yes";
        private const string NO_LABEL = "No";
        #endregion

        #region Serialized Fields
        [SerializeField] private UIDocument m_Document;
        #endregion

        #region Fields
        private readonly UIWindowFactory m_WindowFactory = new UIWindowFactory();
        private readonly UILabelFactory m_LabelFactory = new UILabelFactory();
        private readonly UIButtonFactory m_ButtonFactory = new UIButtonFactory();
        #endregion

        #region Methods - Public
        /// <summary>
        /// Returns the popup's window.
        /// </summary>
        public VisualElement ShowOkPopup(string title, string message)
        {
            VisualElement window = Show(title, message, new[] { new PopupButton { label = OK_LABEL, type = PopupButtonType.OK } });
            window.Q<Button>(BUTTON_ELEMENT_NAME + "0").name = OK_BUTTON_ELEMENT_NAME;
            return window;
        }

        public void ShowErrorPopup(string message)
        {
            Show(ERROR_TITLE, message, new[] { new PopupButton { label = OK_LABEL, type = PopupButtonType.OK } })
                .AddToClassList(ERROR_POPUP_STYLE_NAME);
        }

        public void ShowPopup(string title, string message, PopupButton[] buttons)
        {
            Show(title, message, buttons);
        }

        /// <summary>
        /// Yes runs onYes, No runs onNo when one is given.
        /// </summary>
        public void ShowYesNoPopup(string title, string message, Action onYes, Action onNo = null)
        {
            Show(title, message, new[]
            {
                new PopupButton { label = YES_LABEL, type = PopupButtonType.Accept, onClick = onYes },
                new PopupButton { label = NO_LABEL, type = PopupButtonType.Cancel, onClick = onNo }
            });
        }

        public VisualElement ShowEmptyPopup(string title, PopupButton[] buttons, string message = "")
        {
            return Show(title, message, buttons).Q("content");
        }

        /// <summary>
        /// Returns the template's view, placed in the popup's content area.
        /// </summary>
        public VisualElement ShowTemplatePopup(string title, VisualTreeAsset template, PopupButton[] buttons)
        {
            TemplateContainer view = template.Instantiate();
            Show(title, "", buttons).Q("content").Add(view);
            return view;
        }
        #endregion

        #region Methods - Private
        /// <summary>
        /// Builds the layer, and in it the window with the title in its header, the message (when
        /// there is one) in its content and a button per PopupButton in its footer.
        /// </summary>
        private VisualElement Show(string title, string message, PopupButton[] buttons)
        {
            VisualElement layer = new VisualElement();
            layer.name = LAYER_ELEMENT_NAME;
            layer.AddToClassList(LAYER_STYLE_NAME);
            layer.style.position = Position.Absolute;

            VisualElement window = m_WindowFactory.CreateWindow(layer, WindowStyles.Standard | WindowStyles.Header | WindowStyles.Footer, WINDOW_ELEMENT_NAME, false);
            window.AddToClassList(POPUP_STYLE_NAME);
            m_LabelFactory.CreateLabel(window.Q("header"), title, LabelStyles.Header1, TITLE_ELEMENT_NAME);
            if (!string.IsNullOrEmpty(message))
                m_LabelFactory.CreateLabel(window.Q("content"), message, LabelStyles.Normal, MESSAGE_ELEMENT_NAME);

            VisualElement footer = window.Q("footer");
            for (int i = 0; i < buttons.Length; i++)
            {
                PopupButton popupButton = buttons[i];
                Button button = m_ButtonFactory.CreateButton(footer, popupButton.label, ButtonStyles.None, BUTTON_ELEMENT_NAME + i);
                button.AddToClassList(BUTTON_STYLE_NAME);
                button.AddToClassList(BUTTON_STYLE_NAME + "-" + popupButton.type.ToString().ToLowerInvariant());
                button.clicked += () =>
                {
                    popupButton.onClick?.Invoke();
                    layer.RemoveFromHierarchy();
                };
            }

            m_Document.rootVisualElement.Add(layer);
            return window;
        }

        #endregion
    }
}
