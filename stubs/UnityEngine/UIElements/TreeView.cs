// Stand-in for the Unity engine's UI Toolkit (host program, not rebuilt): a tree of items, each shown
// by an element that makeItem makes and bindItem fills; every item is expanded and shown (nothing is
// virtualised). A click on an item selects it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UIElements
{
    public class TreeView : VisualElement
    {
        public const string itemUssClassName = "unity-tree-view__item";
        public const string itemSelectedVariantUssClassName = "unity-collection-view__item--selected";

        readonly List<(int Id, object Data)> m_Items = new List<(int, object)>();
        readonly List<VisualElement> m_Rows = new List<VisualElement>();
        readonly List<int> m_Selection = new List<int>();
        Func<IEnumerable<(int, object)>> m_RootItems = Enumerable.Empty<(int, object)>;

        public Func<VisualElement> makeItem { get; set; }
        public Action<VisualElement, int> bindItem { get; set; }
        /// <summary>
        /// Never read: Flatten lists every child, so each item shows as if expanded, unlike Unity,
        /// where collapsed items stay hidden.
        /// </summary>
        public bool autoExpand { get; set; }
        /// <summary>
        /// This, fixedItemHeight and reorderable are stored but never read, unlike Unity, where
        /// they allow horizontal scrolling, set the row height and allow drag reordering.
        /// </summary>
        public bool horizontalScrollingEnabled { get; set; }
        public SelectionType selectionType { get; set; } = SelectionType.Single;
        public float fixedItemHeight { get; set; }
        public bool reorderable { get; set; }

        /// <summary>Sent with the selected indices whenever the selection changes.</summary>
        public event Action<IEnumerable<int>> selectedIndicesChanged;

        public void SetRootItems<T>(IList<TreeViewItemData<T>> rootItems)
        {
            m_RootItems = () => Flatten(rootItems).Select(item => (item.id, (object)item.data));
        }

        static IEnumerable<TreeViewItemData<T>> Flatten<T>(IEnumerable<TreeViewItemData<T>> items) =>
            items.SelectMany(item => new[] { item }.Concat(Flatten(item.children)));

        /// <summary>Makes and binds one element per item, in tree order.</summary>
        public void Rebuild()
        {
            foreach (VisualElement row in m_Rows)
                row.RemoveFromHierarchy();
            m_Rows.Clear();
            m_Items.Clear();
            m_Items.AddRange(m_RootItems());
            m_Selection.RemoveAll(i => i >= m_Items.Count);
            for (int i = 0; i < m_Items.Count; i++)
            {
                int index = i;
                var row = new VisualElement();
                row.AddToClassList(itemUssClassName);
                row.RegisterCallback<ClickEvent>(evt => SetSelection(new[] { index }));
                VisualElement content = makeItem();
                row.Add(content);
                Add(row);
                m_Rows.Add(row);
                bindItem?.Invoke(content, index);
            }
            ShowSelection();
        }

        public int GetIdForIndex(int index) => m_Items[index].Id;

        public void SetSelection(IEnumerable<int> indices)
        {
            SetSelectionWithoutNotify(indices);
            selectedIndicesChanged?.Invoke(m_Selection.ToList());
        }

        public void SetSelectionWithoutNotify(IEnumerable<int> indices)
        {
            m_Selection.Clear();
            if (selectionType != SelectionType.None)
                m_Selection.AddRange(indices.Where(i => i >= 0 && i < m_Items.Count).Distinct().Take(selectionType == SelectionType.Single ? 1 : int.MaxValue));
            ShowSelection();
        }

        void ShowSelection()
        {
            for (int i = 0; i < m_Rows.Count; i++)
                m_Rows[i].EnableInClassList(itemSelectedVariantUssClassName, m_Selection.Contains(i));
        }
    }
}
