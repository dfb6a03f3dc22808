/*
 * Creates tag widgets and tag sections by constructing UITag and UITagSection with the shared
 * reference provider and button factory. The inspector variant reuses the plain section and only
 * adds inspector USS classes to its root and its text field.
 */
using System.Collections.Generic;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;

namespace WorldBuilder.UI
{
    public class UITagFactory
    {
        private const string INSPECTOR_ENTRY_STYLE_NAME = "data-component-inspector-entry";
        private const string INSPECTOR_TEXT_FIELD_STYLE_NAME = "text-field-inspector";



        public IUITag CreateTag(IReferenceProvider referenceProvider, UIButtonFactory buttonFactory, VisualElement parent, string tag)
        {
            UITag uiTag = new UITag(referenceProvider, buttonFactory, tag);
            // With a null parent the tag is returned unattached, and the caller must place
            // uiTag.Root itself.
            parent?.Add(uiTag.Root);
            return uiTag;
        }

        public IUITagSection CreateTagSection(IReferenceProvider referenceProvider, UIButtonFactory buttonFactory, VisualElement parent, HashSet<string> tags)
        {
            // The parent goes straight into the section's constructor, so attaching is left to
            // UITagSection.
            return new UITagSection(referenceProvider, buttonFactory, parent, tags);
        }

        public IUITagSection CreateInspectorTagSection(IReferenceProvider referenceProvider, UIButtonFactory buttonFactory, VisualElement parent, HashSet<string> tags)
        {
            UITagSection uiTagSection = new UITagSection(referenceProvider, buttonFactory, parent, tags);
            uiTagSection.Root.AddToClassList(INSPECTOR_ENTRY_STYLE_NAME);
            uiTagSection.TextField.AddToClassList(INSPECTOR_TEXT_FIELD_STYLE_NAME);
            return uiTagSection;
        }
    }
}
