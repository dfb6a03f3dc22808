/*
 * Builds the inspector for an image-collection screen. It first lays out the shared screen entries
 * through the base ScreenDataInspectorView. It then appends a loop on/off tab pair and a
 * display-interval float field, and each of these writes straight back to the instance when
 * changed.
 */
using System;
using UnityEngine;
using CyvaZo;

namespace WorldBuilder.Core.Components.Inspectors
{
    public class ImageCollectionScreenDataInspectorView : ScreenDataInspectorView
    {
        public override Type TypeOfDataComponent { get { return typeof(ImageCollectionScreenData); } }

        public ImageCollectionScreenDataInspectorView(Texture2D icon) : base(icon)
        {
        }

        protected override void CreateInspectorEntries(UnityEngine.UIElements.VisualElement window, Plugins.IReferenceProvider referenceProvider, Plugins.UI.IUIElementFactory elementFactory, ScreenData instance)
        {
            base.CreateInspectorEntries(window, referenceProvider, elementFactory, instance);
            // The cast requires the passed ScreenData to be an ImageCollectionScreenData. Any
            // other subclass throws InvalidCastException here, after the base entries have already
            // been added to the window.
            ImageCollectionScreenData imageCollectionScreenDataInstance = (ImageCollectionScreenData)instance;

            elementFactory.CreateLabel(window, "Loop", UI.LabelStyles.InspectorDesc);
            var loopSelection = elementFactory.CreateInspectorTabSelection(window, false);
            loopSelection.Add("on", () => { imageCollectionScreenDataInstance.ChangeIsLooping(true); });
            loopSelection.Add("off", () => { imageCollectionScreenDataInstance.ChangeIsLooping(false); });
            // Index 0 is the "on" tab and 1 the "off" tab, matching the Add order. SelectNoNotify
            // shows the current state without calling ChangeIsLooping.
            loopSelection.SelectNoNotify(imageCollectionScreenDataInstance.IsLooping ? 0 : 1);

            elementFactory.CreateInspectorFloatField(window, "Display Interval", imageCollectionScreenDataInstance.DisplayInterval, (x, y) => { imageCollectionScreenDataInstance.ChangeDisplayInterval(y); });
        }
    }
}
