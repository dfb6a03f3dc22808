/*
 * Wires the location view page: every open or close is passed to the camera controller, and the
 * first open sets up the toolbar, inspector, signal selection panel, object hierarchy and placing
 * toolbar, then keeps the location name label in step with the loaded location.
 */
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Core.Components;
using WorldBuilder.Editor;
using WorldBuilder.Plugins;

using Button = UnityEngine.UIElements.Button;

namespace WorldBuilder.UI
{
    public class UILocationViewController : MonoBehaviour
    {
        [SerializeField]
        private ReferenceProvider m_ReferenceProvider = null;
        [SerializeField]
        private CameraController m_CameraController = null;
        [SerializeField]
        private UITopToolBar m_TopToolbar = null;
        [SerializeField]
        private UIInspectorController m_InspectorController = null;
        [SerializeField]
        private UISignalSelectionPanel m_SignalSelectionPanel = null;
        [SerializeField]
        private UILocationViewObjectHierarchyController m_ObjectHierachyController = null;
        [SerializeField]
        private UIPlacingToolbarController m_PlacingToolbarController = null;

        private const string LOCATION_NAME_LABEL_NAME = "LocationViewLocationNameLabel";

        bool m_IsSetupFinished = false;

        Label m_LocationNameLabel = null;

        public void OnMenuOpenClose(bool open, VisualElement pageRoot)
        {
            m_CameraController.OnWorldViewOpen(open, pageRoot);
            // Closing stops after the camera call; setup runs on the first open only, guarded by
            // m_IsSetupFinished.
            if (!open) { return; }
            if (m_IsSetupFinished) { return; }

            m_TopToolbar.Setup();
            // The inspector is set up before the signal selection panel, which is handed it.
            m_InspectorController.Setup();
            m_SignalSelectionPanel.Setup(m_InspectorController, pageRoot);
            m_ObjectHierachyController.Setup();
            m_PlacingToolbarController.Setup(pageRoot);

            m_LocationNameLabel = pageRoot.Q<Label>(LOCATION_NAME_LABEL_NAME);
            m_ReferenceProvider.OnLocationLoaded += SetLocationNameLabel;
            // Fills the label for a location loaded before the subscription; later loads arrive
            // through OnLocationLoaded.
            SetLocationNameLabel(m_ReferenceProvider.LoadedLocation);
            m_IsSetupFinished = true;
        }

        private void SetLocationNameLabel(Core.ILocation location)
        {
            // A null location leaves the previous text in place.
            if (location != null) { m_LocationNameLabel.text = location.Name; }
        }
    }
}
