using System;
using System.Collections.Generic;
using UnityEngine;

namespace WorldBuilder.Editor
{
    /// <summary>
    /// Edits the loaded location: holds the selected objects and tells when the selection
    /// changes.
    /// </summary>
    public class WorldEditor : MonoBehaviour, IWorldEditor
    {
        /// <summary>
        /// A selected object.
        /// </summary>
        public class SelectedObject
        {
            public GameObject gameObject;
        }

        /// <summary>
        /// Raised when the selection changes, with whether anything is selected.
        /// </summary>
        public event Action<bool> OnSelectionChanged;

        public List<SelectedObject> SelectedGameObjects { get; } = new List<SelectedObject>();
    }
}
