using System;
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// A dropdown whose entries are added one by one, each with its own action.
    /// </summary>
    public interface IUIDropdownField
    {
        VisualElement Root { get; }

        /// <summary>Adds an entry; the selected entry is the one shown, and choosing an entry runs onSelected.</summary>
        void AddEntry(string label, bool isSelected, Texture2D icon, Action onSelected);
    }
}
