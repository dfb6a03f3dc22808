/*
 * Drives a strip of buttons for the current selection and a pop-up window that edits one data
 * component. When the world editor reports a selection change, the strip is shown or hidden and
 * rebuilt. A single selected object gets one button per component whose exact type has a
 * registered inspector view, and several objects get one icon-and-count entry. Clicking a
 * component button opens the window next to that button, over a full-screen layer; a press on the
 * layer or Escape closes it through Hide. Setup must run before selection changes are handled, and
 * a component whose view is registered later gets no button until the strip is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using WorldBuilder.Core.Components;
using WorldBuilder.Core.Components.Inspectors;
using WorldBuilder.Editor;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;
using IUIElementFactory = WorldBuilder.Plugins.UI.IUIElementFactory;

using Button = UnityEngine.UIElements.Button;

namespace WorldBuilder.UI
{
    public class UIInspectorController : MonoBehaviour, IUIInspectorController
    {
        [SerializeField]
        WorldEditor m_WorldEditor = null;

        [SerializeField]
        private UIDocument m_Document = null;
        [SerializeField]
        private UIElementFactory m_ElementFactory = null;
        [SerializeField]
        private ReferenceProvider m_ReferenceProvider = null;
        [SerializeField]
        private Texture2D m_SelectedObjectsIcon = null;

        private const string INSPECTOR_NAME = "Inspector";
        private const string INSPECTOR_BUTTON_STYLE_NAME = "inspector-button";
        private const string INSPECTOR_BUTTON_ICON_STYLE_NAME = "inspector-button-icon";
        private const string INSPECTOR_BUTTON_LABEL_STYLE_NAME = "inspector-button-label";

        private const string SLOT_EDIT_STYLE_NAME = "placing-toolbar-source-edit";

        /// <summary>
        /// Keyed by the exact runtime type of a component, so a subclass of a registered type finds
        /// no view unless it is registered itself.
        /// </summary>
        Dictionary<Type, DataComponentInspectorViewBase> m_InspectorViews = new Dictionary<Type, DataComponentInspectorViewBase>();

        /// <summary>
        /// Makes Setup run its body only once; later calls return at once.
        /// </summary>
        bool m_IsSetupFinished = false;

        VisualElement m_Inspector = null;

        /// <summary>
        /// Full-screen absolute layer that sits under the window while it is open; a press on the
        /// layer itself closes the pop-up.
        /// </summary>
        VisualElement m_BlockingLayer = null;
        VisualElement m_Window = null;
        /// <summary>
        /// The slot button that opened the window, marked with the edit style until Hide clears it.
        /// </summary>
        VisualElement m_ComponentElement = null;
        ScrollView m_Scrollview = null;

        /// <summary>
        /// Component whose inspector is open; Hide calls its OnInspectorClosed and forgets it.
        /// </summary>
        DataComponentBase m_CurrentlyOpenInspectorComponent = null;

        public void Setup()
        {
            if (m_IsSetupFinished) { return; }

            // Subscribes before the strip is looked up, but ChangeVisibility ignores events while
            // m_Inspector is still null.
            m_WorldEditor.OnSelectionChanged += ChangeVisibility;

            m_Inspector = m_Document.rootVisualElement.Q<VisualElement>(INSPECTOR_NAME);
            m_Inspector.style.display = DisplayStyle.None;

            CreateBlockingLayer();
            // CreateWindow ends with Hide, which takes the layer back out of the tree, so both the
            // layer and the window start closed.
            CreateWindow();

            m_IsSetupFinished = true;
        }

        public void RegisterInspectorView(DataComponentInspectorViewBase inspectorView)
        {
            if (inspectorView == null) { return; }
            // Dictionary.Add throws on a second view for the same component type; a null view is
            // ignored.
            m_InspectorViews.Add(inspectorView.TypeOfDataComponent, inspectorView);
        }

        internal void Hide()
        {
            // Undoes Show: takes the layer out, gives the window back its transition class, drops
            // the entries the view built, unmarks the slot, then tells the component its inspector
            // closed.
            m_Document.rootVisualElement.Remove(m_BlockingLayer);
            m_Window.AddToClassList(UIAnimations.AssetSelectionWindowTransition);
            m_Scrollview.Clear();

            m_ComponentElement?.RemoveFromClassList(SLOT_EDIT_STYLE_NAME);
            m_ComponentElement = null;

            m_CurrentlyOpenInspectorComponent?.OnInspectorClosed();
            m_CurrentlyOpenInspectorComponent = null;
        }

        public Texture2D GetDataComponentIcon(DataComponentBase component)
        {
            // Returns null when the component's exact type has no registered view; component must
            // not be null, since GetType is called on it.
            if (!m_InspectorViews.TryGetValue(component.GetType(), out DataComponentInspectorViewBase inspectorView)) { return null; }
            return inspectorView.Icon;
        }

        private void ChangeVisibility(bool isVisible)
        {
            if (m_Inspector == null) { return; }
            m_Inspector.style.display = isVisible ? DisplayStyle.Flex : DisplayStyle.None;

            // With nothing selected the strip keeps its previous buttons; only one or more
            // selected objects rebuild it.
            if (m_WorldEditor.SelectedGameObjects.Count == 0) { return; }

            if (m_WorldEditor.SelectedGameObjects.Count == 1)
            {
                DisplayInspectorForOneSelectedObject(m_WorldEditor.SelectedGameObjects[0]);
            }
            else
            {
                DisplayInspectorForMultipleSelectedObjects(m_WorldEditor.SelectedGameObjects);
            }
        }

        private void DisplayInspectorForOneSelectedObject(WorldEditor.SelectedObject selectedObject)
        {
            if (selectedObject == null) { return; }
            // Clears the strip, then adds a button per component in GetComponents order, skipping
            // types that have no view.
            m_Inspector.Clear();

            DataComponentBase[] components = selectedObject.gameObject.GetComponents<DataComponentBase>();

            foreach (DataComponentBase component in components)
            {
                CreateEntryForSingleSelection(component);
            }
        }

        private void DisplayInspectorForMultipleSelectedObjects(List<WorldEditor.SelectedObject> selectedObjects)
        {
            m_Inspector.Clear();

            // Shows one entry with no click handler: the configured icon and the number of
            // selected objects, e.g. "3" for three.
            CreateEntryForMultiSelection(m_SelectedObjectsIcon, selectedObjects.Count);
        }

        private void CreateBlockingLayer()
        {
            m_BlockingLayer = new VisualElement()
            {
                style =
                {
                    position = Position.Absolute,
                    left = 0f,
                    right = 0f,
                    top = 0f,
                    bottom = 0f
                }
            };
            m_BlockingLayer.RegisterCallback<MouseDownEvent>(evt =>
            {
                // AtTarget limits this to presses on the layer itself; the window is a sibling
                // added after the layer, so presses on it never reach this handler.
                if (evt.propagationPhase == PropagationPhase.AtTarget)
                {
                    Hide();
                }
            });
            // Keys go to the focused element, so the layer takes the focus when the pop-up opens.
            m_BlockingLayer.focusable = true;
            m_BlockingLayer.RegisterCallback<KeyDownEvent>(evt =>
            {
                if (evt.keyCode == KeyCode.Escape)
                {
                    Hide();
                }
            });
            // The layer is added here so it exists in the tree when CreateWindow's closing Hide
            // removes it.
            m_Document.rootVisualElement.Add(m_BlockingLayer);
        }

        private void CreateWindow()
        {
            // The window has a fixed width of 300 and display None, and stays hidden until the
            // first Show switches display to Flex.
            m_Window = m_ElementFactory.CreateWindow(m_Document.rootVisualElement, WindowStyles.WindowReferenceResolutionSize, "InspectorWindow", true);
            m_Window.style.position = Position.Absolute;
            m_Window.AddToClassList(UIAnimations.AssetSelectionWindowTransitionBase);
            m_Window.AddToClassList(UIAnimations.AssetSelectionWindowTransition);
            m_Window.style.width = 300f;
            m_Window.style.display = DisplayStyle.None;
            // The window is not inside the layer, so Escape on a focused control in it is caught
            // here.
            m_Window.RegisterCallback<KeyDownEvent>(evt =>
            {
                if (evt.keyCode == KeyCode.Escape)
                {
                    Hide();
                }
            });

            m_Scrollview = m_ElementFactory.CreateScrollView(m_Window, ScrollViewMode.Vertical);
            m_Scrollview.horizontalScrollerVisibility = ScrollerVisibility.Hidden;

            // Leaves the window closed: transition class on, no layer in the tree, empty scroll
            // view.
            Hide();
        }

        private void Show(Rect slotRect, VisualElement slotElement, DataComponentBase dataComponent)
        {
            // Nothing opens for a component type without a view, and no slot is marked.
            if (!m_InspectorViews.TryGetValue(dataComponent.GetType(), out DataComponentInspectorViewBase inspectorView)) { return; }

            m_ComponentElement = slotElement;
            m_ComponentElement.AddToClassList(SLOT_EDIT_STYLE_NAME);

            // Adding the layer before the window puts the window after it among the root's
            // children, so the window sits above the layer and gets its own clicks.
            m_Document.rootVisualElement.Add(m_BlockingLayer);
            m_Document.rootVisualElement.Add(m_Window);
            m_Window.style.display = DisplayStyle.Flex;
            m_BlockingLayer.Focus();

            // We need to properly position our popup. Using a custom popup i.e. a privat VisualElement instead of the UI provided popup,
            // so we can prevent UI interactions while it is open
            Vector2 windowPosition = slotRect.position - new Vector2(m_Window.style.width.value.value + 10, 0f);
            // The window's right edge ends 10 left of the slot: a slot at x 800 gives x 800 - (300
            // + 10) = 490, with y from the slot's top. If the bottom would come within 10 of the
            // reference height, y is pulled up; with a reference height of 1080, y becomes 1070
            // minus the styled height.
            if (windowPosition.y + m_Window.style.height.value.value >= m_Document.panelSettings.referenceResolution.y - 10)
            {
                windowPosition.y = m_Document.panelSettings.referenceResolution.y - 10 - m_Window.style.height.value.value;
            }
            m_Window.transform.position = windowPosition;

            // Calculate the size of the popup.
            //  Set the width manually to make sure to have enough space for the options.
            //  Set the height dynamically due to our designs having a fixed size
            float windowHeight = m_Document.panelSettings.referenceResolution.y - m_Window.transform.position.y - 5f;
            // The window may grow down to 5 above the panel's bottom edge: y 600 on a 1080
            // reference gives a max height of 1080 - 600 - 5 = 475.
            m_Window.style.maxHeight = windowHeight;

            // Hide adds this class back, so it is present only while the window is closed.
            m_Window.RemoveFromClassList(UIAnimations.AssetSelectionWindowTransition);

            // The view fills the scroll view with its entries for this component; Hide clears
            // them.
            inspectorView.CreateInspectorEntries(m_Scrollview, m_ReferenceProvider, m_ElementFactory, dataComponent);
        }

        private Button CreateEntryForMultiSelection(Texture2D icon, int count)
        {
            Button button = new Button();
            button.AddToClassList(INSPECTOR_BUTTON_STYLE_NAME);

            VisualElement inspectorButtonIcon = new VisualElement();
            inspectorButtonIcon.AddToClassList(INSPECTOR_BUTTON_ICON_STYLE_NAME);
            button.Add(inspectorButtonIcon);

            m_Inspector.Add(button);

            inspectorButtonIcon.style.backgroundImage = icon;

            Label inspectorButtonLabel = new Label();
            inspectorButtonLabel.AddToClassList(INSPECTOR_BUTTON_LABEL_STYLE_NAME);

            inspectorButtonLabel.text = count.ToString();
            button.Add(inspectorButtonLabel);

            return button;
        }

        private Button CreateEntryForSingleSelection(DataComponentBase component)
        {
            // Returns null and adds nothing when no view is registered for the component's exact
            // type.
            if (!m_InspectorViews.TryGetValue(component.GetType(), out DataComponentInspectorViewBase inspectorView)) { return null; }

            Button button = new Button();
            button.AddToClassList(INSPECTOR_BUTTON_STYLE_NAME);

            VisualElement inspectorButtonIcon = new VisualElement();
            inspectorButtonIcon.AddToClassList(INSPECTOR_BUTTON_ICON_STYLE_NAME);
            button.Add(inspectorButtonIcon);
            m_Inspector.Add(button);

            inspectorButtonIcon.style.backgroundImage = inspectorView.Icon;

            // Show runs before the component is recorded, and OnInspectorOpened pairs with the
            // OnInspectorClosed call in Hide.
            button.clicked += () =>
            {
                // worldBound supplies the button's panel position, which Show uses to place the
                // window beside it.
                Show(button.worldBound, button, component);
                m_CurrentlyOpenInspectorComponent = component;
                m_CurrentlyOpenInspectorComponent?.OnInspectorOpened();
            };

            return button;
        }
    }
}
