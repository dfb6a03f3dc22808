/*
 * Shows a caller's tag set as wrapping chips above a text field, and keeps that set and the chips
 * in step. The constructor makes one chip per existing tag. A committed entry adds a chip only
 * when HashSet.Add reports a new tag. Each chip's remove button drops its tag from the set and its
 * chip from the list. The field holds the caller's own HashSet, so every change shows up in it.
 */
using System.Collections.Generic;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;

namespace WorldBuilder.UI
{
    /// <summary>
    /// The tags of a set as chips, and a text field to add a tag. The set itself is changed: a
    /// typed tag is added to it, and a chip's remove button takes its tag out of it.
    /// </summary>
    public class UITagSection : IUITagSection
    {
        private const string TAG_SECTION_STYLE_NAME = "tag-section";
        private const string TAG_LIST_STYLE_NAME = "tag-section-tags";

        private readonly IReferenceProvider m_ReferenceProvider;
        private readonly UIButtonFactory m_ButtonFactory;
        private readonly HashSet<string> m_Tags;
        private readonly VisualElement m_TagList;

        public VisualElement Root { get; }
        public TextField TextField { get; }

        public UITagSection(IReferenceProvider referenceProvider, UIButtonFactory buttonFactory, VisualElement parent, HashSet<string> tags)
        {
            m_ReferenceProvider = referenceProvider;
            m_ButtonFactory = buttonFactory;
            m_Tags = tags;

            Root = new VisualElement();
            Root.AddToClassList(TAG_SECTION_STYLE_NAME);
            m_TagList = new VisualElement();
            m_TagList.style.flexDirection = FlexDirection.Row;
            // Wrapping lets a long tag list flow onto further lines instead of widening the
            // section.
            m_TagList.style.flexWrap = Wrap.Wrap;
            m_TagList.AddToClassList(TAG_LIST_STYLE_NAME);
            Root.Add(m_TagList);

            foreach (string tag in m_Tags)
                AddChip(tag);

            TextField = new TextField();
            // Delayed, so the callback fires when the entry is committed rather than on every
            // keystroke.
            TextField.isDelayed = true;
            TextField.RegisterValueChangedCallback(evt =>
            {
                string tag = evt.newValue.Trim();
                // Example: "  red " becomes "red"; if the set already holds "red", Add returns
                // false and no duplicate chip appears. Blank input adds nothing.
                if (tag.Length > 0 && m_Tags.Add(tag))
                    AddChip(tag);
                // Cleared without notifying, so the reset does not re-enter this callback.
                TextField.SetValueWithoutNotify("");
            });
            Root.Add(TextField);

            parent?.Add(Root);
        }

        private void AddChip(string tag)
        {
            UITag uiTag = new UITag(m_ReferenceProvider, m_ButtonFactory, tag);
            uiTag.RemoveButton.clicked += () =>
            {
                m_Tags.Remove(tag);
                uiTag.Root.RemoveFromHierarchy();
            };
            m_TagList.Add(uiTag.Root);
        }
    }
}
