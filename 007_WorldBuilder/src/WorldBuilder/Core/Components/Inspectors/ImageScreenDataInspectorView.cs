/*
 * Inspector for a plain image screen that reports ImageScreenData as its data type but adds no
 * entries of its own. Entry creation passes straight to the base ScreenDataInspectorView, so the
 * panel holds only the shared screen-type, size and shadow entries.
 */
using System;
using UnityEngine;
using CyvaZo;
using UnityEngine.UIElements;

namespace WorldBuilder.Core.Components.Inspectors
{
    public class ImageScreenDataInspectorView : ScreenDataInspectorView
    {
        public override Type TypeOfDataComponent { get { return typeof(ImageScreenData); } }

        public ImageScreenDataInspectorView(Texture2D icon) : base(icon)
        {
        }

        protected override void CreateInspectorEntries(UnityEngine.UIElements.VisualElement window, Plugins.IReferenceProvider referenceProvider, Plugins.UI.IUIElementFactory elementFactory, ScreenData instance)
        {
            base.CreateInspectorEntries(window, referenceProvider, elementFactory, instance);
        }
    }
}
