using System;
using System.Collections.Generic;
using UnityEngine;
using WorldBuilder.Core;
using WorldBuilder.Core.Components;

namespace WorldBuilder.Editor
{
    /// <summary>
    /// Edits the loaded location: holds the selected objects and tells when the selection
    /// changes. A click in the location view's workspace selects the location object or special
    /// scene object under the pointer, or nothing; a selected special scene object (the start
    /// point) is told when its selection starts and ends.
    /// </summary>
    public class WorldEditor : MonoBehaviour, IWorldEditor
    {
        #region Nested Types
        /// <summary>
        /// A selected object.
        /// </summary>
        public class SelectedObject
        {
            public GameObject gameObject;
        }
        #endregion

        #region Serialized Fields
        [SerializeField] private MouseHandler m_MouseHandler;
        #endregion

        #region Events
        /// <summary>
        /// Raised when the selection changes, with whether anything is selected.
        /// </summary>
        public event Action<bool> OnSelectionChanged;
        #endregion

        #region Properties
        public List<SelectedObject> SelectedGameObjects { get; } = new List<SelectedObject>();
        #endregion

        #region Methods - Public
        /// <summary>
        /// Replaces the selection with the given objects.
        /// </summary>
        public void SelectObjects(GameObject[] gameObjects)
        {
            foreach (SelectedObject selectedObject in SelectedGameObjects)
            {
                if (selectedObject.gameObject != null)
                {
                    selectedObject.gameObject.GetComponent<SpecialSceneObject>()?.EndSelection();
                }
            }
            SelectedGameObjects.Clear();
            foreach (GameObject gameObject in gameObjects)
            {
                SelectedGameObjects.Add(new SelectedObject { gameObject = gameObject });
                gameObject.GetComponent<SpecialSceneObject>()?.StartSelection();
            }
            OnSelectionChanged?.Invoke(SelectedGameObjects.Count > 0);
        }
        #endregion

        #region Methods - Private
        /// <summary>
        /// A click on an object that is selected already keeps the selection, so that a drag
        /// moves it.
        /// </summary>
        private void Update()
        {
            if (!Input.GetMouseButtonDown(0) || !m_MouseHandler.IsInLocationViewWorkSpace)
            {
                return;
            }
            RaycastHit[] hits = m_MouseHandler.TestHit(Physics.DefaultRaycastLayers);
            GameObject hitObject = hits.Length > 0 ? GetSelectableObject(hits[0].collider.transform) : null;
            if (hitObject != null && SelectedGameObjects.Exists(x => x.gameObject == hitObject))
            {
                return;
            }
            SelectObjects(hitObject != null ? new[] { hitObject } : new GameObject[0]);
        }

        /// <summary>
        /// The hit object or its nearest parent that is a location object or a special scene
        /// object; null for anything else.
        /// </summary>
        private static GameObject GetSelectableObject(Transform hitTransform)
        {
            for (Transform current = hitTransform; current != null; current = current.parent)
            {
                if (current.GetComponent<ObjectIdentifierData>() != null || current.GetComponent<SpecialSceneObject>() != null)
                {
                    return current.gameObject;
                }
            }
            return null;
        }
        #endregion
    }
}
