using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
using WorldBuilder.Signals;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The element beside a value that links it to signals: a button for the incoming signals when
    /// the connector allows any, and one for the outgoing signals likewise. A click opens the signal
    /// selection panel for that direction beside the button; a button is marked while the connector
    /// holds signals of its direction.
    /// </summary>
    public class UISignalConnector : IUISignalConnector
    {
        #region Const Fields
        public const string INCOMING_BUTTON_NAME = "SignalConnectorIncomingButton";
        public const string OUTGOING_BUTTON_NAME = "SignalConnectorOutgoingButton";
        private const string SIGNAL_CONNECTOR_STYLE_NAME = "signal-connector";
        private const string CONNECTED_STYLE_NAME = "signal-connector-button--connected";
        #endregion

        #region Fields
        private readonly SignalConnector m_SignalConnector;
        private readonly Button m_IncomingButton;
        private readonly Button m_OutgoingButton;
        #endregion

        #region Properties
        public VisualElement Root { get; }
        #endregion

        #region Constructors
        public UISignalConnector(IReferenceProvider referenceProvider, VisualElement parent, SignalConnector signalConnector)
        {
            m_SignalConnector = signalConnector;
            Root = new VisualElement();
            Root.style.flexDirection = FlexDirection.Row;
            Root.AddToClassList(SIGNAL_CONNECTOR_STYLE_NAME);
            parent?.Add(Root);
            if (signalConnector.AllowedIncomingTypes != 0)
                m_IncomingButton = CreateButton(referenceProvider, INCOMING_BUTTON_NAME, "Incoming signals", "SignalIncoming", true);
            if (signalConnector.AllowedOutgoingTypes != 0)
                m_OutgoingButton = CreateButton(referenceProvider, OUTGOING_BUTTON_NAME, "Outgoing signals", "SignalOutgoing", false);
            RefreshButtonStyles();
        }
        #endregion

        #region Methods - Public
        public void RefreshButtonStyles()
        {
            m_IncomingButton?.EnableInClassList(CONNECTED_STYLE_NAME, m_SignalConnector.IncomingSignalGuids.Count > 0);
            m_OutgoingButton?.EnableInClassList(CONNECTED_STYLE_NAME, m_SignalConnector.OutgoingSignalGuids.Count > 0);
        }
        #endregion

        #region Methods - Private
        /// <summary>
        /// The panel's upper right corner goes to the button's upper right corner.
        /// </summary>
        private Button CreateButton(IReferenceProvider referenceProvider, string name, string tooltip, string iconName, bool isIncoming)
        {
            Button button = referenceProvider.ElementFactory.CreateButton(Root, "", ButtonStyles.ICON_FIT_CONTENT, name, tooltip, referenceProvider.IconProvider.GetIconByName(iconName));
            button.clicked += () => Object.FindObjectOfType<UISignalSelectionPanel>().Show(m_SignalConnector, this, isIncoming,
                new Vector2(button.worldBound.xMax, button.worldBound.yMin));
            return button;
        }
        #endregion
    }
}
