using System;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;

namespace WorldBuilder.Core.Components.Inspectors
{
    /// <summary>
    /// The inspector of one type of data component: the icon of its button and the entries it
    /// builds into the inspector's pop-up.
    /// </summary>
    public abstract class DataComponentInspectorViewBase
    {
        #region Properties
        /// <summary>
        /// The icon of the component's inspector button.
        /// </summary>
        public Texture2D Icon { get; }

        /// <summary>
        /// The exact type of the data components this view inspects.
        /// </summary>
        public abstract Type TypeOfDataComponent { get; }
        #endregion

        #region Constructors
        protected DataComponentInspectorViewBase(Texture2D icon)
        {
            Icon = icon;
        }
        #endregion

        #region Methods - Public
        public abstract void CreateInspectorEntries(VisualElement window, IReferenceProvider referenceProvider, IUIElementFactory elementFactory, DataComponentBase dataComponent);
        #endregion
    }
}
