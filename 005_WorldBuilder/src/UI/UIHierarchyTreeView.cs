/*
 * Refresh rebuilds a flat tree from ObjectManager.Objects, giving each item its object's index as
 * id, e.g. the third object gets id 2. Selection flows both ways through that index: a user
 * selection maps rows to ids to objects, and Select maps objects back to indices. The ids stay
 * valid only while Objects keeps the order it had at the last Refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UIElements;
using WorldBuilder.Core.Components;

namespace WorldBuilder.UI
{
    /// <summary>
    /// Shows the object manager's objects in a tree view, each item's id being the object's index
    /// in ObjectManager.Objects, and reports the objects the user selects.
    /// </summary>
    public class UIHierarchyTreeView : IUIHierarchyTreeView
    {
        private readonly TreeView m_TreeView;
        private readonly ObjectManager m_ObjectManager;

        public event Action<List<ObjectIdentifierData>> OnSelectionChanged;

        public UIHierarchyTreeView(TreeView treeView, ObjectManager objectManager)
        {
            m_TreeView = treeView;
            m_ObjectManager = objectManager;
            // GetIdForIndex turns the row index into the item id, which is the index into Objects.
            m_TreeView.selectedIndicesChanged += indices =>
                OnSelectionChanged?.Invoke(indices.Select(index => m_ObjectManager.Objects[m_TreeView.GetIdForIndex(index)]).ToList());
        }

        public void Refresh()
        {
            List<TreeViewItemData<ObjectIdentifierData>> items = m_ObjectManager.Objects
                .Select((obj, index) => new TreeViewItemData<ObjectIdentifierData>(index, obj))
                .ToList();
            m_TreeView.SetRootItems(items);
            m_TreeView.Rebuild();
        }

        public void Select(List<ObjectIdentifierData> objects)
        {
            // Null objects and objects not in Objects (IndexOf gives -1) are dropped; since the
            // tree is flat, an object's index is also its row.
            List<int> indices = objects
                .Where(obj => obj != null)
                .Select(obj => m_ObjectManager.Objects.IndexOf(obj))
                .Where(index => index >= 0)
                .ToList();
            // Without notify, so setting the selection from code does not raise OnSelectionChanged
            // again.
            m_TreeView.SetSelectionWithoutNotify(indices);
        }
    }
}
