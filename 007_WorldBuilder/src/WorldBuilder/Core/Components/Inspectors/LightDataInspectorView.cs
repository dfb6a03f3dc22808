/*
 * Fills the inspector for a light with a color field, a range field in metres, an intensity slider
 * and a shadow on/off tab pair. Each control calls the matching Change method on the LightData
 * when edited. The range and intensity controls are also given the light's signal connectors.
 */
using UnityEngine;
using CyvaZo;
using WorldBuilder.Core.Components;
using UnityEngine.UIElements;
using System;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;
using WorldBuilder.UI;

namespace WorldBuilder.Core.Components.Inspectors
{
    public class LightDataInspectorView : GenericDataComponentInspectorViewBase<LightData>
    {
        public LightDataInspectorView(Texture2D icon) : base(icon)
        {
        }

        protected override void CreateInspectorEntries(VisualElement window, IReferenceProvider referenceProvider, IUIElementFactory elementFactory, LightData instance)
        {
            elementFactory.CreateInspectorColorField(window, instance.Color, instance.ChangeColor, "Color");
            elementFactory.CreateInspectorFloatField(window, "Range", instance.Range, (oldValue, newValue) => instance.ChangeRange(newValue), "m", "", "", instance.RangeSignalConnector);
            var intensityMaxValue = 8.0f; // This is the intensity that is used to scale the inspector fields internal values. The Slider will generate a value for 100% with 200
            elementFactory.CreateLabel(window, "Intensity");
            var slider = elementFactory.CreateInspectorSlider(window, 0, 200, true, "%", instance.IntensitySignalConnector);
            // The slider runs from 0 to 200 while intensity is scaled against 8, so an intensity
            // of 2 shows as 2 / 8 * 200 = 50.
            slider.value = instance.Intensity / intensityMaxValue * 200;
            // This is the inverse of the mapping above: a slider value of 150 becomes 150 / 200 *
            // 8 = 6 before ChangeIntensity is called.
            slider.RegisterValueChangedCallback(evt => instance.ChangeIntensity(evt.newValue / 200.0f * intensityMaxValue));
            elementFactory.CreateLabel(window, "Shadows");
            var switchSelection = elementFactory.CreateInspectorTabSelection(window, false);
            switchSelection.Add("on", () => { instance.ChangeIsShadowEnabled(true); });
            switchSelection.Add("off", () => { instance.ChangeIsShadowEnabled(false); });
            // Tab 0 is "on" and tab 1 "off". SelectNoNotify reflects IsShadowEnabled without
            // triggering either callback.
            switchSelection.SelectNoNotify(instance.IsShadowEnabled ? 0 : 1);
        }
    }
}
