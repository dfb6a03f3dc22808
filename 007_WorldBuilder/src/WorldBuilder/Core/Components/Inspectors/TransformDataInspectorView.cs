/*
 * Shows a transform's world position, center offset, rotation and scale as four vector fields.
 * Each field's callback ignores the old value and passes the new vector to the matching Change
 * method. Position and offset are labelled in metres, rotation in degrees, and scale gets no unit.
 */
using UnityEngine;
using CyvaZo;

namespace WorldBuilder.Core.Components.Inspectors
{
    public class TransformDataInspectorView : GenericDataComponentInspectorViewBase<TransformData>
    {
        public TransformDataInspectorView(Texture2D icon) : base(icon)
        {
        }

        protected override void CreateInspectorEntries(UnityEngine.UIElements.VisualElement window, Plugins.IReferenceProvider referenceProvider, Plugins.UI.IUIElementFactory elementFactory, TransformData instance)
        {
            elementFactory.CreateInspectorVector3Field(window, "Position", instance.WorldPosition, 
                (oldValue, newValue) => instance.ChangePosition(newValue), "m");
            elementFactory.CreateInspectorVector3Field(window, "Center Offset", instance.CenterOffset,
                (oldValue, newValue) => instance.ChangeCenterOffset(newValue), "m");
            elementFactory.CreateInspectorVector3Field(window, "Rotation", instance.Rotation,
                (oldValue, newValue) => instance.ChangeRotation(newValue), "°");
            elementFactory.CreateInspectorVector3Field(window, "Scale", instance.Scale,
                (oldValue, newValue) => instance.ChangeScale(newValue));
        }
    }
}
