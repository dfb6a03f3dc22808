/*
 * Inspector for a trigger zone. When the window, factory and instance are all present, it shows
 * the zone's width, height and depth as one vector field in metres and adds a connector for the
 * object signal.
 */
using System;
using UnityEngine;
using CyvaZo;

namespace WorldBuilder.Core.Components.Inspectors
{
    public class TriggerZoneDataInspectorView : GenericDataComponentInspectorViewBase<TriggerZoneData>
    {
        public override Type TypeOfDataComponent { get { return typeof(TriggerZoneData); } }

        public TriggerZoneDataInspectorView(Texture2D icon) : base(icon)
        {
        }

        protected override void CreateInspectorEntries(UnityEngine.UIElements.VisualElement window, Plugins.IReferenceProvider referenceProvider, Plugins.UI.IUIElementFactory elementFactory, TriggerZoneData instance)
        {
            if (window != null && elementFactory != null && instance != null)
            {
                // X, Y and Z map to Width, Height and Depth, so a zone 2 wide, 3 high and 4 deep
                // appears as (2, 3, 4). An edit passes the whole new vector to ChangeSize.
                elementFactory.CreateInspectorVector3Field(window, "Size", new Vector3(instance.Width, instance.Height, instance.Depth),
                    (Vector3 oldValue, Vector3 newValue) =>
                        instance.ChangeSize(newValue), "m");
                elementFactory.CreateInspectorSignalConnector(window, instance.ObjectSignalConnector, "Object Signal");
            }
        }
    }
}
