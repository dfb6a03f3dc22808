// Stand-in for the Unity engine's UI Toolkit list view (host program, not rebuilt): one element per
// item of the source, made and bound by the callbacks; selecting and choosing raise their events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UIElements
{
    public class ListView : VisualElement
    {
        IList m_ItemsSource;
        int m_SelectedIndex = -1;

        public Func<VisualElement> makeItem { get; set; }
        public Action<VisualElement, int> bindItem { get; set; }

        public event Action<IEnumerable<object>> itemsChosen;
        public event Action<IEnumerable<object>> selectionChanged;

        /// <summary>Setting it rebuilds the items.</summary>
        public IList itemsSource
        {
            get => m_ItemsSource;
            set
            {
                m_ItemsSource = value;
                m_SelectedIndex = -1;
                Rebuild();
            }
        }

        public int selectedIndex
        {
            get => m_SelectedIndex;
            set
            {
                m_SelectedIndex = value;
                selectionChanged?.Invoke(SelectedItems());
            }
        }

        public object selectedItem => m_SelectedIndex >= 0 && m_ItemsSource != null && m_SelectedIndex < m_ItemsSource.Count ? m_ItemsSource[m_SelectedIndex] : null;

        public void Rebuild()
        {
            Clear();
            if (m_ItemsSource == null || makeItem == null)
                return;
            for (int i = 0; i < m_ItemsSource.Count; i++)
            {
                VisualElement item = makeItem();
                bindItem?.Invoke(item, i);
                int index = i;
                item.RegisterCallback<ClickEvent>(e => selectedIndex = index);
                Add(item);
            }
        }

        IEnumerable<object> SelectedItems() => selectedItem == null ? Enumerable.Empty<object>() : new[] { selectedItem };
    }
}
