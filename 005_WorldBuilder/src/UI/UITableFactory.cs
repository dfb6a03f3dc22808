/*
 * Hands each call straight to the UITable or UITableDragAndDropManipulator constructor with the
 * same arguments. Callers get the IUITable and manipulator interfaces without naming the concrete
 * types. The factory keeps no state.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Builds tables, and the manipulators that drag items between them.
    /// </summary>
    public class UITableFactory
    {
        public IUITable CreateTable(VisualElement parent, string[] labels, int[] widths, TableStyles style, TableLabelStyles labelStyle, TableEntryStyles entryStyle, string name, IUITable.Selectability selectability)
        {
            return new UITable(parent, labels, widths, style, labelStyle, entryStyle, name, selectability);
        }

        /// <summary>
        /// T is limited to classes because the manipulator reads the dragged item as
        /// visualTarget.userData as T.
        /// </summary>
        public Worldbuilder.UI.IUITableDragAndDropManipulator CreateTableDragAndDropManipulator<T>(IReferenceProvider referenceProvider, VisualElement visualTarget, VisualElement parent, List<IUITable> allTables, IUITable draggedFromTable, Func<T, IUITable, VisualElement> addFileToTableFunc) where T : class
        {
            return new UITableDragAndDropManipulator<T>(referenceProvider, visualTarget, parent, allTables, draggedFromTable, addFileToTableFunc);
        }
    }
}
