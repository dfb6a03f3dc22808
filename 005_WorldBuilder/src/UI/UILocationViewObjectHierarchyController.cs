/*
 * Keeps a multi-select hierarchy tree view and the world editor's selection in step in both
 * directions. Picks in the tree are forwarded to the editor as game objects. Editor selection
 * changes are pushed into the tree through each object's ObjectIdentifierData, but only while the
 * panel is shown. Two flags keep each side from echoing the other's change back:
 * m_AvoidFeedbackSelection for one frame after a tree pick, and m_IsChangingSelection while the
 * editor's selection is copied into the tree.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using WorldBuilder.Core.Components;
using WorldBuilder.Editor;
using static WorldBuilder.Editor.WorldEditor;

namespace WorldBuilder.UI
{
    public class UILocationViewObjectHierarchyController : MonoBehaviour
    {
        [SerializeField]
        private UIDocument m_Document = null;
        [SerializeField]
        private UIElementFactory m_ElementFactory = null;
        [SerializeField]
        private WorldEditor m_WorldEditor = null;

        bool m_IsSetupFinished = false;

        private const string LOCATION_OBJECT_LIST_PANEL_NAME = "LocationObjectListPanel";

        VisualElement m_LocationObjectListPanel;
        /// <summary>
        /// True from an editor selection change until it is copied into the tree or the panel is
        /// toggled; while true, tree selection changes are not forwarded.
        /// </summary>
        bool m_IsChangingSelection = false;

        IUIHierarchyTreeView m_HierarchyTreeView = null;
        /// <summary>
        /// Set by a tree pick and cleared one frame later, so the editor selection change that the
        /// pick causes is not copied back into the tree.
        /// </summary>
        bool m_AvoidFeedbackSelection = false;

        public void Setup()
        {
            if (m_IsSetupFinished) { return; }

            m_WorldEditor.OnSelectionChanged += OnElementSelectionChangedInLocationView;

            m_LocationObjectListPanel = m_Document.rootVisualElement.Q<VisualElement>(LOCATION_OBJECT_LIST_PANEL_NAME);
            m_LocationObjectListPanel.Clear();

            m_LocationObjectListPanel.style.display = DisplayStyle.None;

            // The tree view is built inside the cleared panel, which starts hidden.
            m_HierarchyTreeView = m_ElementFactory.CreateHierarchyTreeView(m_LocationObjectListPanel, SelectionType.Multiple, null, true);
            m_HierarchyTreeView.OnSelectionChanged += OnElementSelectionChangedInTreeView;

            m_IsSetupFinished = true;
        }

        public void ToggleVisibility()
        {
            if (m_LocationObjectListPanel == null) { return; }

            // Only Flex counts as shown; any other value, such as None at start, makes this call
            // show the panel.
            bool isVisible = m_LocationObjectListPanel.style.display == DisplayStyle.Flex;
            m_LocationObjectListPanel.style.display = isVisible ? DisplayStyle.None : DisplayStyle.Flex;

            isVisible = !isVisible;
            if (isVisible)
            {
                // Refreshes the tree each time the panel is shown.
                m_HierarchyTreeView?.Refresh();
            }

            // Clears a flag left true by editor selection changes that arrived while the panel was
            // hidden, so tree picks reach the editor again.
            m_IsChangingSelection = false;
        }

        private void OnElementSelectionChangedInTreeView(List<ObjectIdentifierData> selectedObjects)
        {
            m_AvoidFeedbackSelection = true;
            // The flag is raised even when the pick is not forwarded below.
            StartCoroutine(SetAvoidFeedbackSelectionToFalseInNextFrame());
            if (m_IsChangingSelection) { return; }

            m_WorldEditor.SelectObjects(selectedObjects.Select(x => x.gameObject).ToArray());
        }

        private void OnElementSelectionChangedInLocationView(bool isChanged = true)
        {
            if (m_AvoidFeedbackSelection) { return; }

            m_IsChangingSelection = true;
            // While hidden, the tree is not updated and m_IsChangingSelection stays true until
            // ToggleVisibility resets it.
            if (m_LocationObjectListPanel.style.display == DisplayStyle.None) { return; }

            List<ObjectIdentifierData> selectedDataComponents = new List<ObjectIdentifierData>();
            foreach (SelectedObject selection in m_WorldEditor.SelectedGameObjects)
            {
                selectedDataComponents.Add(selection.gameObject.GetComponent<ObjectIdentifierData>());
            }

            // If Select raises the tree's selection event, m_IsChangingSelection is still true at
            // that point, so OnElementSelectionChangedInTreeView does not send it back to the
            // editor.
            m_HierarchyTreeView.Select(selectedDataComponents);
            m_IsChangingSelection = false;
        }

        IEnumerator SetAvoidFeedbackSelectionToFalseInNextFrame()
        {
            // yield return null resumes the coroutine after one frame.
            yield return null;
            m_AvoidFeedbackSelection = false;
        }
    }

}
