using System;
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Entries of which one (or, in a multi-selection, several) are selected; an entry's index is its place in the Add order.
    /// </summary>
    public interface IUISelection
    {
        VisualElement Root { get; }

        /// <summary>
        /// onSelect runs when the entry is selected, onDeselect when it is deselected; with
        /// selfDeselectionEnabled a click on the selected entry deselects it.
        /// </summary>
        void Add(string label, Action onSelect, Action onDeselect = null, bool selfDeselectionEnabled = true);

        /// <summary>An entry showing an icon; the text is its tooltip.</summary>
        void Add(string tooltip, Texture2D icon, Action onSelect, Action onDeselect = null);

        /// <summary>Selects the entry and runs its onSelect.</summary>
        void Select(int index);

        /// <summary>Shows the entry as selected without running any action.</summary>
        void SelectNoNotify(int index);

        void Clear();
    }
}
