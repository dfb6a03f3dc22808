/*
 * Builds the inspector for a snap field, whose entries depend on the chosen snap field type and
 * behavior. Every type or behavior change clears the window and rebuilds the whole panel by
 * calling CreateInspectorEntries again. Zone and Asset fields get a behavior selector. Asset adds
 * an asset dropdown and, unless the behavior is All, a tag section, while Object adds an object
 * dropdown. Every type then gets the center offset from the sibling TransformData, a zone color, a
 * hologram toggle and an object signal connector.
 */
using System;
using System.Collections.Generic;
using CyvaZo;
using UnityEngine.UIElements;
using UnityEngine;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;
using WorldBuilder.UI;

namespace WorldBuilder.Core.Components.Inspectors
{
    public class SnapFieldDataInspectorView : GenericDataComponentInspectorViewBase<SnapFieldData>
    {
        public override Type TypeOfDataComponent { get { return typeof(SnapFieldData); } }

        public SnapFieldDataInspectorView(Texture2D icon) : base(icon)
        {
        }

        protected override void CreateInspectorEntries(VisualElement window, IReferenceProvider referenceProvider, IUIElementFactory elementFactory, SnapFieldData instance)
        {
            if (window != null && elementFactory != null && instance != null)
            {
                // Clearing first makes the recursive rebuild from the change handlers replace the
                // previous entries instead of appending a second copy below them.
                window.Clear();
                // Stores the new type and rebuilds the panel, since the set of entries below
                // depends on the type.
                Action<SnapFieldData.SnapFieldTypes> changeSnapFieldType = (SnapFieldData.SnapFieldTypes snapFieldType) =>
                {
                    instance.ChangeSnapFieldType(snapFieldType);
                    CreateInspectorEntries(window, referenceProvider, elementFactory, instance);
                };
                IUISelection snapFieldTypeSelection = elementFactory.CreateInspectorTabSelection(window, false);
                snapFieldTypeSelection.Add("Zone", () => changeSnapFieldType(SnapFieldData.SnapFieldTypes.Zone));
                snapFieldTypeSelection.Add("Asset", () => changeSnapFieldType(SnapFieldData.SnapFieldTypes.Asset));
                snapFieldTypeSelection.Add("Object", () => changeSnapFieldType(SnapFieldData.SnapFieldTypes.Object));
                // Casting the enum to int assumes Zone, Asset and Object have the values 0, 1 and
                // 2, matching the tab order.
                snapFieldTypeSelection.SelectNoNotify((int)instance.SnapFieldType);
                // The behavior selector is skipped for Object fields, so an Object field keeps
                // whatever SnapBehavior it already had.
                if (instance.SnapFieldType != SnapFieldData.SnapFieldTypes.Object)
                {
                    Action<SnapFieldData.SnapBehaviors> changeBehavior = (SnapFieldData.SnapBehaviors behavior) =>
                    {
                        instance.ChangeSnapBehavior(behavior);
                        CreateInspectorEntries(window, referenceProvider, elementFactory, instance);
                    };
                    IUISelection snapBehaviorSelection = elementFactory.CreateInspectorTabSelection(window, false);
                    snapBehaviorSelection.Add("All", () => changeBehavior(SnapFieldData.SnapBehaviors.All));
                    snapBehaviorSelection.Add("TagsEqual", () => changeBehavior(SnapFieldData.SnapBehaviors.TagsEqual));
                    snapBehaviorSelection.Add("TagsAny", () => changeBehavior(SnapFieldData.SnapBehaviors.TagsAny));
                    snapBehaviorSelection.Add("TagsContainedIn", () => changeBehavior(SnapFieldData.SnapBehaviors.TagsContainedIn));
                    // Like the type tabs, this relies on All, TagsEqual, TagsAny and
                    // TagsContainedIn having the values 0 to 3 in that order.
                    snapBehaviorSelection.SelectNoNotify((int)instance.SnapBehavior);
                }
                if (instance.SnapFieldType == SnapFieldData.SnapFieldTypes.Asset)
                {
                    // Guid.Parse requires AssetGuid to hold a valid GUID string and throws
                    // otherwise. The object branch below handles this differently and falls back
                    // to Guid.Empty.
                    elementFactory.CreateInspectorAssetSelectionDropdownField(window, AssetManagment.AssetTypes.List, "Asset", Guid.Parse(instance.AssetGuid), (AssetManagment.Asset asset) => instance.ChangeAssetGuid(asset.MetaData.Id), false);
                    // Tags are shown only for the tag-based behaviors, so All gets no tag section.
                    // Switching behavior rebuilds the panel, which adds or removes this section.
                    if (instance.SnapBehavior != SnapFieldData.SnapBehaviors.All)
                        elementFactory.CreateTagSection(window, instance.Tags);
                }

                if (instance.SnapFieldType == SnapFieldData.SnapFieldTypes.Object)
                {
                    Guid tmpObjectGuid;
                    // An empty or malformed ObjectGuid becomes Guid.Empty.
                    if(!Guid.TryParse(instance.ObjectGuid, out tmpObjectGuid))
                        tmpObjectGuid = Guid.Empty;
                    // A null selection is stored as Guid.Empty; "None" is passed as the dropdown's
                    // last argument.
                    elementFactory.CreateObjectSelectionDropdownField(window, "Object", tmpObjectGuid, typeof(VisualObjectData), (ObjectIdentifierData obj) => instance.ChangeObjectGuid(obj?.Guid ?? Guid.Empty), true, "None");
                }

                // A TransformData must sit on the same GameObject; without one, transformData is
                // null and the next call throws.
                var transformData = instance.gameObject.GetComponent<TransformData>();
                elementFactory.CreateInspectorVector3Field(window, "Center", transformData.CenterOffset,
                    (Vector3 oldValue, Vector3 newValue) =>
                        transformData.ChangeCenterOffset(newValue), "m");
                elementFactory.CreateInspectorColorField(window, instance.Color, instance.ChangeZoneColor, "Color");
                elementFactory.CreateLabel(window, "Hologram");
                var hologramSelection = elementFactory.CreateInspectorTabSelection(window, false);
                // Tab 0 shows the hologram and tab 1 hides it, matching the index passed to
                // SelectNoNotify below.
                hologramSelection.Add(null, referenceProvider.IconProvider.GetIconByName("Visible"), () => instance.ChangeShowHologram(true));
                hologramSelection.Add(null, referenceProvider.IconProvider.GetIconByName("Hidden"), () => instance.ChangeShowHologram(false));
                hologramSelection.SelectNoNotify(instance.ShowHologram ? 0 : 1);
                elementFactory.CreateInspectorSignalConnector(window, instance.ObjectSignalConnector, "Object Signal");
            }
        }
    }
}
