using System;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;

namespace WorldBuilder.Core.Components.Inspectors
{
    /// <summary>
    /// Builds the inspector entries of one type of data component.
    /// </summary>
    public abstract class DataComponentInspectorViewBase
    {
        protected DataComponentInspectorViewBase(Texture2D icon)
        {
            Icon = icon;
        }

        /// <summary>
        /// The icon of the component's inspector button.
        /// </summary>
        public Texture2D Icon { get; }

        public abstract Type TypeOfDataComponent { get; }

        public abstract void CreateInspectorEntries(VisualElement window, IReferenceProvider referenceProvider, IUIElementFactory elementFactory, DataComponentBase dataComponent);
    }
}
