using System;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;

namespace WorldBuilder.Core.Components.Inspectors
{
    /// <summary>
    /// The inspector of data components of type T: the component handed to the inspector is
    /// passed on as a T to the typed CreateInspectorEntries.
    /// </summary>
    public abstract class GenericDataComponentInspectorViewBase<T> : DataComponentInspectorViewBase where T : DataComponentBase
    {
        #region Properties
        /// <summary>
        /// T by default; a view of a derived component type names that type instead.
        /// </summary>
        public override Type TypeOfDataComponent => typeof(T);
        #endregion

        #region Constructors
        protected GenericDataComponentInspectorViewBase(Texture2D icon) : base(icon)
        {
        }
        #endregion

        #region Methods - Public
        public sealed override void CreateInspectorEntries(VisualElement window, IReferenceProvider referenceProvider, IUIElementFactory elementFactory, DataComponentBase dataComponent)
        {
            CreateInspectorEntries(window, referenceProvider, elementFactory, (T)dataComponent);
        }
        #endregion

        #region Methods - Protected
        protected abstract void CreateInspectorEntries(VisualElement window, IReferenceProvider referenceProvider, IUIElementFactory elementFactory, T instance);
        #endregion
    }
}
