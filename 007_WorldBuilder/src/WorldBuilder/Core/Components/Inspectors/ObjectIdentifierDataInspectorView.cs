/*
 * Shows an object's identity in the inspector. The GUID string appears as a plain label that
 * cannot be edited. An editable name field forwards new text to ChangeName on the data, and a tag
 * section is built from the instance's Tags.
 */
using UnityEngine;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;

namespace WorldBuilder.Core.Components.Inspectors
{
    public class ObjectIdentifierDataInspectorView : GenericDataComponentInspectorViewBase<ObjectIdentifierData>
    {
        public ObjectIdentifierDataInspectorView(Texture2D icon) : base(icon)
        {
        }

        protected override void CreateInspectorEntries(UnityEngine.UIElements.VisualElement window, IReferenceProvider referenceProvider, IUIElementFactory elementFactory, ObjectIdentifierData instance)
        {
            elementFactory.CreateLabel(window, "ID", UI.LabelStyles.InspectorDesc);
            elementFactory.CreateLabel(window, instance.GuidString, UI.LabelStyles.InspectorDesc);
            elementFactory.CreateInspectorTextField(window, "Name", instance.Name, (oldValue, newValue) => ChangeName(instance, newValue));
            elementFactory.CreateLabel(window, "Tags", UI.LabelStyles.InspectorDesc);
            elementFactory.CreateInspectorTagSection(window, instance.Tags);
        }

        /// <summary>
        /// Receives the edited name from the text field callback, which drops the field's old
        /// value, and passes it to the data's own ChangeName.
        /// </summary>
        void ChangeName(ObjectIdentifierData instance, string newName)
        {
            instance.ChangeName(newName);
        }
    }
}
