/*
 * Implements the plugins' reference provider as a scene component. The builder settings and the
 * asset importer are created with the component, and the settings load from builderSettings.json
 * in the persistent data folder during Awake. Most other members search every MonoBehaviour in the
 * scene for the first one that implements the requested type, again on each read. ProjectManager's
 * load event and LocationManager's change event are relayed as this component's own events.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.AssetManagment;
using WorldBuilder.Core;
using WorldBuilder.Core.Commands;
using WorldBuilder.Core.Localization;
using WorldBuilder.Editor;
using WorldBuilder.Hopper;
using WorldBuilder.Parameter;
using WorldBuilder.Plugins.Themes;
using WorldBuilder.Plugins.UI;
using WorldBuilder.Settings;
using WorldBuilder.UI;

namespace WorldBuilder.Plugins
{
    /// <summary>
    /// The scene's reference provider: each system is the scene's component of that kind, the
    /// builder settings are read from builderSettings.json, the asset database and importer are
    /// the builder's one objects, and the project and location are the open ones.
    /// </summary>
    public class ReferenceProvider : MonoBehaviour, IReferenceProvider
    {
        #region Const Fields
        public const string BUILDER_SETTINGS_FILE_NAME = "builderSettings.json";
        #endregion

        #region Serialized Fields
        [SerializeField] private Transform m_HiddenVisualObjectsParent;
        [SerializeField] private UIDocument m_StartUIDocument;
        [SerializeField] private UIDocument m_HUDDocument;
        /// <summary>
        /// The default is 1920×1080; the inspector can override it.
        /// </summary>
        [SerializeField] private Vector2Int m_ReferenceResolution = new Vector2Int(1920, 1080);
        #endregion

        #region Fields
        /// <summary>
        /// Created once with the component; BuilderSettings always returns this same instance.
        /// </summary>
        private readonly SettingsSystem m_BuilderSettings = new SettingsSystem();
        private readonly AssetImport m_AssetImporter = new AssetImport();
        #endregion

        #region Events
        public event Action<IProject> OnProjectLoaded;
        public event Action<ILocation> OnLocationLoaded;
        #endregion

        #region Properties
        public ISettingsSystem BuilderSettings => m_BuilderSettings;
        public ILocalizationSystem LocalizationSystem => Find<ILocalizationSystem>();
        public IParameterSystem GlobalParameters => Find<IParameterSystem>();
        public IPluginProvider PluginProvider => Find<IPluginProvider>();
        /// <summary>
        /// A static instance, not a scene search.
        /// </summary>
        public IAssetDatabase AssetDatabase => WorldBuilder.AssetManagment.AssetDatabase.Instance;
        public IAssetImporter AssetImporter => m_AssetImporter;
        /// <summary>
        /// Read from ProjectManager on every access, so it follows whichever project is current.
        /// </summary>
        public IProject Project => ProjectManager.CurrentProject;
        public ILocation LoadedLocation => LocationManager.CurrentLocation;
        public Transform HiddenVisualObjectsParent => m_HiddenVisualObjectsParent;
        public IMouseHandler MouseHandler => Find<IMouseHandler>();
        public IWorldEditor WorldEditor => Find<IWorldEditor>();
        public ICommandMapper CommandMapper => Find<ICommandMapper>();
        public IHopperReference HopperReference => Find<IHopperReference>();
        public IUIThemeLoader ThemeLoader => Find<IUIThemeLoader>();
        public IUIElementFactory ElementFactory => Find<IUIElementFactory>();
        public IIconProvider IconProvider => Find<IIconProvider>();
        public IUIProgressScreen ProgressScreen => Find<IUIProgressScreen>();
        public IUIAnimator UIAnimator => Find<IUIAnimator>();
        public IPopupSystem PopupSystem => Find<IPopupSystem>();
        /// <summary>
        /// Searches for the concrete MenuController and UISettingsMenuController classes rather
        /// than IMenu, so the two menus are not confused.
        /// </summary>
        public IMenu MainMenu => Find<MenuController>();
        public IMenu SettingsMenu => Find<UISettingsMenuController>();
        /// <summary>
        /// The root is read each time, so the serialized UIDocument must be assigned.
        /// </summary>
        public VisualElement StartUIRoot => m_StartUIDocument.rootVisualElement;
        public VisualElement HUD_UIRoot => m_HUDDocument.rootVisualElement;
        public Vector2Int ReferenceResolution => m_ReferenceResolution;
        public IUIProjectsScreenController ProjectsScreenController => Find<IUIProjectsScreenController>();
        public IUICreateProjectScreenController CreateProjectScreenController => Find<IUICreateProjectScreenController>();
        public IUIAssetManagerController AssetManagerController => Find<IUIAssetManagerController>();
        public IUIInspectorController InspectorController => Find<IUIInspectorController>();
        public IUIAssetDataProvider AssetDataProvider => Find<IUIAssetDataProvider>();
        public global::ICursorController CursorController => Find<global::ICursorController>();
        #endregion

        #region Methods - Private
        private void Awake()
        {
            // Loading in Awake puts the settings in place before any Start in the scene, including
            // PluginProvider's plugin setup.
            m_BuilderSettings.Load(Path.Combine(Application.persistentDataPath, BUILDER_SETTINGS_FILE_NAME));
            // Relays the static event so that subscribers to this component hear of each project
            // load.
            ProjectManager.OnProjectLoaded += project => OnProjectLoaded?.Invoke(project);
            LocationManager.OnLocationChanged += location =>
            {
                // A change to a null location is not relayed, so OnLocationLoaded reports only
                // actual locations.
                if (location != null)
                    OnLocationLoaded?.Invoke(location);
            };
        }

        private static T Find<T>()
        {
            // FindObjectsOfType skips inactive objects and scans the whole scene on every call.
            // Its order is not defined, so with two matching components either one may be
            // returned.
            return FindObjectsOfType<MonoBehaviour>().OfType<T>().FirstOrDefault();
        }
        #endregion
    }
}
