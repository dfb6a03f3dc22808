using System.Collections.Generic;
using UnityEngine.UIElements;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Rows of cells under a header, with an optional selection of rows.
    /// </summary>
    public interface IUITable
    {
        /// <summary>Whether rows can be selected by a click.</summary>
        public enum Selectability
        {
            NonSelectable,
            Multiselect
        }

        VisualElement Root { get; }

        /// <summary>Adds a row of cells, one per column, with the data it stands for; returns the row.</summary>
        VisualElement Add(VisualElement[] row, object data = null);

        void Clear();

        void SelectLine(VisualElement line);

        IEnumerable<T> GetAllSelectedDataAs<T>();
    }
}
