/*
 * A scene component that implements IReferenceProvider, where only two members carry values.
 * HopperReference is resolved in Awake from a GameObject set in the inspector, and AssetImporter
 * is an AssetImport created along with the component. Every other property is a getter-only
 * auto-property with no initializer and no assignment in this class, so it reads as null, or as a
 * zero Vector2Int for ReferenceResolution. Callers can rely only on those two members, and on
 * HopperReference only after Awake has run.
 */
using System;
using UnityEngine.UIElements;
using WorldBuilder.AssetManagment;
using WorldBuilder.Core;
using WorldBuilder.Core.Commands;
using WorldBuilder.Core.Localization;
using WorldBuilder.Editor;
using WorldBuilder.Hopper;
using WorldBuilder.Parameter;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.Themes;
using WorldBuilder.Plugins.UI;
using WorldBuilder.Settings;
using WorldBuilder.UI;

namespace Scripts.Serialization
{
    public class DeserializationReferenceProvider : UnityEngine.MonoBehaviour, IReferenceProvider
    {
        /// <summary>
        /// Must be assigned in the inspector and must carry a component implementing
        /// IHopperReference; otherwise HopperReference ends up null, or Awake fails on the
        /// unassigned reference.
        /// </summary>
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_HopperReferenceGO; 
        private IHopperReference m_HopperReference;
        
        /// <summary>
        /// Created at construction, so AssetImporter returns the same instance on every call, even
        /// before Awake.
        /// </summary>
        private IAssetImporter m_AssetImporter = new AssetImport();

        public event Action<IProject> OnProjectLoaded;
        public event Action<ILocation> OnLocationLoaded;

        private void Awake()
        {
            // GetComponent with an interface type returns whichever component on that GameObject
            // implements it, or null if none does.
            m_HopperReference = m_HopperReferenceGO.GetComponent<IHopperReference>();
        }

        public ISettingsSystem BuilderSettings
        {
            get;
        }

        public ILocalizationSystem LocalizationSystem
        {
            get;
        }

        public IParameterSystem GlobalParameters
        {
            get;
        }

        public IPluginProvider PluginProvider
        {
            get;
        }

        public IAssetDatabase AssetDatabase
        {
            get;
        }

        public IAssetImporter AssetImporter
        {
            get { return m_AssetImporter; }
        }

        public IProject Project
        {
            get;
        }

        public ILocation LoadedLocation
        {
            get;
        }

        public UnityEngine.Transform HiddenVisualObjectsParent
        {
            get;
        }

        public IMouseHandler MouseHandler
        {
            get;
        }

        public IWorldEditor WorldEditor
        {
            get;
        }

        public ICommandMapper CommandMapper
        {
            get;
        }

        public IHopperReference HopperReference
        {
            get { return m_HopperReference; }
        }

        public IUIThemeLoader ThemeLoader
        {
            get;
        }

        public IUIElementFactory ElementFactory
        {
            get;
        }

        public IIconProvider IconProvider
        {
            get;
        }

        public IUIProgressScreen ProgressScreen
        {
            get;
        }

        public IUIAnimator UIAnimator
        {
            get;
        }

        public IPopupSystem PopupSystem
        {
            get;
        }

        public IMenu MainMenu
        {
            get;
        }

        public IMenu SettingsMenu
        {
            get;
        }

        public VisualElement StartUIRoot
        {
            get;
        }

        public VisualElement HUD_UIRoot
        {
            get;
        }

        /// <summary>
        /// There is no setter, so this stays Vector2Int (0, 0).
        /// </summary>
        public UnityEngine.Vector2Int ReferenceResolution
        {
            get;
        }

        public IUIProjectsScreenController ProjectsScreenController
        {
            get;
        }

        public IUICreateProjectScreenController CreateProjectScreenController
        {
            get;
        }

        public IUIAssetManagerController AssetManagerController
        {
            get;
        }

        public IUIInspectorController InspectorController
        {
            get;
        }

        public IUIAssetDataProvider AssetDataProvider
        {
            get;
        }

        public global::ICursorController CursorController
        {
            get;
        }
    }
}
