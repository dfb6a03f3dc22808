/*
 * Shows visibility as two icon tabs, "Visible" and "Hidden", which call ChangeVisibility with true
 * or false. The selector is also given the IsVisibleSignalConnector. Tab 0 or 1 is preselected
 * from IsVisible without calling ChangeVisibility.
 */
using UnityEngine;
using CyvaZo;
using WorldBuilder.Core.Components;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;

namespace WorldBuilder.Core.Components.Inspectors
{
    public class VisibilityDataInspectorView : GenericDataComponentInspectorViewBase<VisibilityData>
    {
        public VisibilityDataInspectorView(Texture2D icon) : base(icon)
        {
        }

        protected override void CreateInspectorEntries(UnityEngine.UIElements.VisualElement window, IReferenceProvider referenceProvider, IUIElementFactory elementFactory, VisibilityData instance)
        {
            elementFactory.CreateLabel(window, "Visibility", UI.LabelStyles.InspectorDesc);
            var objVisibilitySelection = elementFactory.CreateInspectorTabSelection(window, false, null, instance.IsVisibleSignalConnector);
            objVisibilitySelection.Add(null, referenceProvider.IconProvider.GetIconByName("Visible"), () => instance.ChangeVisibility(true));
            objVisibilitySelection.Add(null, referenceProvider.IconProvider.GetIconByName("Hidden"),  () => instance.ChangeVisibility(false));
            objVisibilitySelection.SelectNoNotify(instance.IsVisible ? 0 : 1);
        }
    }
}
