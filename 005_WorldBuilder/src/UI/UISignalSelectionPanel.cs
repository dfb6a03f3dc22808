/*
 * Shows a popup window for choosing which signals a signal connector receives or sends. Setup
 * builds the window once, along with a full-screen blocking layer that closes the popup on a click
 * outside the window or on Escape. Show fills a multiselect table with every signal of the allowed
 * types and preselects the connector's current ones, and Confirm writes the selection back through
 * AssignSignals. Hiding removes the blocking layer at once but waits for the window's transition
 * before setting display to none; Show cancels any such pending hide.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
using WorldBuilder.Signals;
namespace WorldBuilder.UI
{
    public class UISignalSelectionPanel : MonoBehaviour
    {
        [SerializeField] private UIDocument m_Document = default;
        [SerializeField] private ReferenceProvider m_ReferenceProvider = default;
        [SerializeField] private UIElementFactory m_ElementFactory = default;

        private const float WINDOW_WIDTH = 350f;
        private const string SIGNAL_ENTRY_BASE_STYLE_NAME = "signal-connector-selection-entry-base";
        private const string POSSIBLE_TYPES_HEADER = "signal-connector-selection-possible-types-header";
        private bool m_IsSetupFinished;
        private VisualElement m_BlockingLayer;
        private VisualElement m_Window;
        /// <summary>
        /// State of the current Show call, which AssignSignals later writes back to; m_IsIncoming
        /// chooses between the incoming and outgoing lists.
        /// </summary>
        private SignalConnector m_SignalConnector;
        private UISignalConnector m_UISignalConnector;
        private bool m_IsIncoming;
        private IUITable m_SignalList;
        private VisualElement m_PossibleSignalTypes;
        /// <summary>
        /// The running HideWindowCoroutine, or null; kept so that Show and Hide can stop it.
        /// </summary>
        private Coroutine m_HideWindowCoroutine;

        public void Setup(UIInspectorController inspectorController, VisualElement root)
        {
            // Later calls return here, so the inspector controller captured by the add button is
            // the one passed to the first call.
            if (m_IsSetupFinished)
            {
                return;
            }
            CreateBlockingLayer();
            // The window starts with both transition classes and display none; Show removes the
            // transition class to bring it in.
            m_Window = m_ElementFactory.CreateWindow(m_Document.rootVisualElement, WindowStyles.SIGNAL_STYLE);
            m_Window.style.position = Position.Absolute;
            m_Window.AddToClassList(UIAnimations.AssetSelectionWindowTransitionBase);
            m_Window.AddToClassList(UIAnimations.AssetSelectionWindowTransition);
            m_Window.style.width = WINDOW_WIDTH;
            m_Window.style.height = 450f;
            m_Window.style.display = DisplayStyle.None;
            var headerContainer = m_ElementFactory.CreateContainer(m_Window, ContainerStyles.ROW_GENERAL_CENTER_STYLE);
            // This button leaves the popup for the signals manager menu item, also closing the
            // inspector and this panel.
            var addButton = m_ElementFactory.CreateButton(headerContainer, "", ButtonStyles.ICON_FIT_CONTENT, "", "", m_ReferenceProvider.IconProvider.GetIconByName("Add"));
            addButton.style.marginRight = 3f;
            addButton.clicked += () =>
            {
                ((MenuController)m_ReferenceProvider.MainMenu).OpenMenuItem("SignalsManager");
                inspectorController.Hide();
                Hide();
            };
            m_PossibleSignalTypes = m_ElementFactory.CreateContainer(headerContainer, ContainerStyles.ROW_GENERAL_CENTER_STYLE);
            m_PossibleSignalTypes.AddToClassList(POSSIBLE_TYPES_HEADER);
            m_ElementFactory.CreateSpaceVertical(m_Window, 3);
            // Multiselect allows several signals to be chosen; each row carries its SignalBase as
            // data, which AssignSignals reads back.
            m_SignalList = m_ElementFactory.CreateTable(m_Window, null, new int[1], selectability: IUITable.Selectability.Multiselect);
            m_SignalList.Root.style.flexGrow = 1f;
            var confirmButton = m_ElementFactory.CreateButton(m_Window, "Confirm", ButtonStyles.MANAGED_BY_PARENT_WIDTH_STYLE);
            confirmButton.style.marginTop = 5f;
            confirmButton.clicked += () =>
            {
                AssignSignals();
                Hide();
            };
            // CreateBlockingLayer attached the layer to the root; this Hide detaches it again and
            // runs the hide coroutine, so the popup starts hidden.
            Hide();
            m_IsSetupFinished = true;
        }

        public void Show(SignalConnector signalConnector, UISignalConnector uiSignalConnector, bool isIncoming, Vector2 windowUpperRightCorner)
        {
            // A hide still waiting for its transition would hide the window shown again here.
            if (m_HideWindowCoroutine != null)
            {
                StopCoroutine(m_HideWindowCoroutine);
                m_HideWindowCoroutine = null;
            }
            m_SignalConnector = signalConnector;
            m_UISignalConnector = uiSignalConnector;
            m_IsIncoming = isIncoming;
            // Rows from the previous connector are cleared before the list and the type header are
            // rebuilt for the chosen direction.
            m_SignalList.Clear();
            if (m_IsIncoming)
            {
                GenerateAllowedSignalsHeader(signalConnector.AllowedIncomingTypes);
                FillSignalList(signalConnector.AllowedIncomingTypes, signalConnector.IncomingSignalGuids);
            }
            else
            {
                GenerateAllowedSignalsHeader(signalConnector.AllowedOutgoingTypes);
                FillSignalList(signalConnector.AllowedOutgoingTypes, signalConnector.OutgoingSignalGuids);
            }
            // Adding both elements again moves them to the end of the root's children, so they
            // draw above the rest of the UI, with the window above the layer.
            m_Document.rootVisualElement.Add(m_BlockingLayer);
            m_Document.rootVisualElement.Add(m_Window);
            // Focusing the layer lets its KeyDownEvent handler receive Escape.
            m_BlockingLayer.Focus();
            m_Window.style.display = DisplayStyle.Flex;
            // The window's left edge lands 360 pixels left of the given corner, 10 more than its
            // 350 width; a corner at (800, 100) puts it at (440, 100).
            m_Window.transform.position = windowUpperRightCorner + 360f * Vector2.left;
            // Removing the transition class lets the window change from that class's styles back
            // to the base class's styles.
            m_Window.RemoveFromClassList(UIAnimations.AssetSelectionWindowTransition);
        }

        public void Hide()
        {
            m_BlockingLayer.RemoveFromHierarchy();
            // Stopping an earlier hide first leaves at most one coroutine that will set display to
            // none.
            if (m_HideWindowCoroutine != null)
            {
                StopCoroutine(m_HideWindowCoroutine);
            }
            m_HideWindowCoroutine = StartCoroutine(HideWindowCoroutine());
        }

        private void AssignSignals()
        {
            // Selected rows are mapped to their signal ids as strings, the same form the
            // connector's guid sets hold.
            var newSignalGuids = m_SignalList.GetAllSelectedDataAs<SignalBase>().Select(x => x.Id.ToString()).ToList();
            if (m_IsIncoming)
            {
                // The loop walks a snapshot taken by ToList before any removal; with current {A,
                // B} and selected {B, C}, A is removed, then B and C are added.
                foreach (var guid in m_SignalConnector.IncomingSignalGuids.ToList())
                {
                    if (newSignalGuids.Count == 0 || !newSignalGuids.Contains(guid))
                    {
                        m_SignalConnector.RemoveIncoming(Guid.Parse(guid));
                    }
                }
                foreach (var guid in newSignalGuids)
                {
                    // Every selected id goes to AddIncoming, including ones the connector already
                    // held.
                    m_SignalConnector.AddIncoming(Guid.Parse(guid));
                }
            }
            else
            {
                foreach (var guid in m_SignalConnector.OutgoingSignalGuids.ToList())
                {
                    if (newSignalGuids.Count == 0 || !newSignalGuids.Contains(guid))
                    {
                        m_SignalConnector.RemoveOutgoing(Guid.Parse(guid));
                    }
                }
                foreach (var guid in newSignalGuids)
                {
                    m_SignalConnector.AddOutgoing(Guid.Parse(guid));
                }
            }
            // Button styles are refreshed once, after both removals and additions.
            m_UISignalConnector.RefreshButtonStyles();
        }

        private void CreateBlockingLayer()
        {
            m_BlockingLayer = new VisualElement();
            m_BlockingLayer.style.position = Position.Absolute;
            m_BlockingLayer.style.left = 0;
            m_BlockingLayer.style.right = 0;
            m_BlockingLayer.style.top = 0;
            m_BlockingLayer.style.bottom = 0;
            m_BlockingLayer.focusable = true;
            // Checking AtTarget hides the popup only for presses on the layer itself, not for ones
            // bubbling up from its children.
            m_BlockingLayer.RegisterCallback<MouseDownEvent>(evt =>
            {
                if (evt.propagationPhase == PropagationPhase.AtTarget)
                {
                    Hide();
                }
            }, TrickleDown.NoTrickleDown);
            m_BlockingLayer.RegisterCallback<KeyDownEvent>(evt =>
            {
                if (evt.keyCode == KeyCode.Escape)
                {
                    Hide();
                }
            }, TrickleDown.NoTrickleDown);
            m_Document.rootVisualElement.Add(m_BlockingLayer);
        }

        private void GenerateAllowedSignalsHeader(SignalTypes signalTypes)
        {
            // One text-free label is added per allowed type, in the fixed order bool, int, float,
            // string, object, colored from style variables.
            m_PossibleSignalTypes.Clear();
            if (IsType(SignalTypes.BoolSignal, signalTypes))
            {
                var label = new Label();
                label.style.backgroundColor = UIStyleColorProvider.Instance.GetColorFromStyleClass("--bool-color");
                m_PossibleSignalTypes.Add(label);
            }
            if (IsType(SignalTypes.IntSignal, signalTypes))
            {
                var label = new Label();
                label.style.backgroundColor = UIStyleColorProvider.Instance.GetColorFromStyleClass("--int-color");
                m_PossibleSignalTypes.Add(label);
            }
            if (IsType(SignalTypes.FloatSignal, signalTypes))
            {
                var label = new Label();
                label.style.backgroundColor = UIStyleColorProvider.Instance.GetColorFromStyleClass("--float-color");
                m_PossibleSignalTypes.Add(label);
            }
            if (IsType(SignalTypes.StringSignal, signalTypes))
            {
                var label = new Label();
                label.style.backgroundColor = UIStyleColorProvider.Instance.GetColorFromStyleClass("--string-color");
                m_PossibleSignalTypes.Add(label);
            }
            if (IsType(SignalTypes.ObjectSignal, signalTypes))
            {
                var label = new Label();
                label.style.backgroundColor = UIStyleColorProvider.Instance.GetColorFromStyleClass("--object-color");
                m_PossibleSignalTypes.Add(label);
            }
        }

        private void FillSignalList(SignalTypes types, HashSet<string> signalGuids)
        {
            foreach (var signal in SignalsManager.Instance.GetAllSignalsByTypes(types))
            {
                var row = new Label();
                row.text = signal.Name;
                row.AddToClassList(SIGNAL_ENTRY_BASE_STYLE_NAME);
                // A second class, taken from the signal's type, styles each row by type.
                row.AddToClassList(UISignalsManagerController.GetLabelStyleNameFromSignalType(signal.SignalType));
                row.style.flexGrow = 1f;
                var visualElement = m_SignalList.Add(new VisualElement[] { row }, signal);
                // A row is preselected when the connector already holds the signal's id as a
                // string.
                if (signalGuids.Contains(signal.Id.ToString()))
                {
                    m_SignalList.SelectLine(visualElement);
                }
            }
        }

        private IEnumerator HideWindowCoroutine()
        {
            m_Window.AddToClassList(UIAnimations.AssetSelectionWindowTransition);
            // The window stays visible for 0.75 seconds while its transition class takes effect,
            // then leaves the layout.
            yield return new WaitForSeconds(0.75f);
            m_Window.style.display = DisplayStyle.None;
        }

        private bool IsType(SignalTypes checkType, SignalTypes types)
        {
            // Bit flag test: with types holding Bool and Int, checking Float gives zero and
            // returns false, while checking Int returns true.
            return (types & checkType) != 0;
        }
    }
}
