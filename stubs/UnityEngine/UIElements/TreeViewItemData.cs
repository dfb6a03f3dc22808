// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): one item of a tree view,
// with its id, data and child items.
using System.Collections.Generic;

namespace UnityEngine.UIElements
{
    public readonly struct TreeViewItemData<T>
    {
        public TreeViewItemData(int id, T data, List<TreeViewItemData<T>> children = null)
        {
            this.id = id;
            this.data = data;
            this.children = children ?? new List<TreeViewItemData<T>>();
        }

        public int id { get; }
        public T data { get; }
        public IEnumerable<TreeViewItemData<T>> children { get; }
    }
}
