using System;
using System.Collections.Generic;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Drags the item of an element from its table to another: pressing the mouse on the element
    /// starts the drag, releasing it over another table's root adds the item there through
    /// addFileToTableFunc, and releasing it anywhere else in parent ends the drag. The item is the
    /// element's userData.
    /// </summary>
    public class UITableDragAndDropManipulator<T> : Worldbuilder.UI.IUITableDragAndDropManipulator where T : class
    {
        private bool m_IsDragging;

        public UITableDragAndDropManipulator(IReferenceProvider referenceProvider, VisualElement visualTarget, VisualElement parent, List<IUITable> allTables, IUITable draggedFromTable, Func<T, IUITable, VisualElement> addFileToTableFunc)
        {
            visualTarget.RegisterCallback<MouseDownEvent>(evt => m_IsDragging = evt.button == 0);

            foreach (IUITable table in allTables)
            {
                if (table == draggedFromTable)
                    continue;
                table.Root.RegisterCallback<MouseUpEvent>(evt =>
                {
                    if (!m_IsDragging)
                        return;
                    m_IsDragging = false;
                    addFileToTableFunc(visualTarget.userData as T, table);
                });
            }

            parent.RegisterCallback<MouseUpEvent>(evt => m_IsDragging = false);
        }
    }
}
