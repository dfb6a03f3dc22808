/*
 * Declares what plugins receive in PluginBase.Setup: two events for project and location loads,
 * and read-only access to settings, systems, the open project and location, UI roots and screen
 * controllers. ReferenceProvider implements it and looks most systems up among scene components on
 * each read, so a member can be null when no component of that kind exists.
 */
using System;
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
    /// Hands out the builder's systems, the open project and location, and the screens.
    /// </summary>
    public interface IReferenceProvider
    {
        /// <summary>
        /// ReferenceProvider raises this by relaying ProjectManager's own load event.
        /// </summary>
        event Action<IProject> OnProjectLoaded;
        /// <summary>
        /// ReferenceProvider raises this only for a non-null location, so a change to no location
        /// is not reported.
        /// </summary>
        event Action<ILocation> OnLocationLoaded;

        ISettingsSystem BuilderSettings { get; }
        ILocalizationSystem LocalizationSystem { get; }
        IParameterSystem GlobalParameters { get; }
        IPluginProvider PluginProvider { get; }
        IAssetDatabase AssetDatabase { get; }
        IAssetImporter AssetImporter { get; }
        IProject Project { get; }
        ILocation LoadedLocation { get; }
        Transform HiddenVisualObjectsParent { get; }
        IMouseHandler MouseHandler { get; }
        IWorldEditor WorldEditor { get; }
        ICommandMapper CommandMapper { get; }
        IHopperReference HopperReference { get; }
        IUIThemeLoader ThemeLoader { get; }
        IUIElementFactory ElementFactory { get; }
        IIconProvider IconProvider { get; }
        IUIProgressScreen ProgressScreen { get; }
        IUIAnimator UIAnimator { get; }
        IPopupSystem PopupSystem { get; }
        IMenu MainMenu { get; }
        IMenu SettingsMenu { get; }
        /// <summary>
        /// StartUIRoot and HUD_UIRoot are the roots of two separate UI documents.
        /// </summary>
        VisualElement StartUIRoot { get; }
        VisualElement HUD_UIRoot { get; }
        Vector2Int ReferenceResolution { get; }
        IUIProjectsScreenController ProjectsScreenController { get; }
        IUICreateProjectScreenController CreateProjectScreenController { get; }
        IUIAssetManagerController AssetManagerController { get; }
        IUIInspectorController InspectorController { get; }
        IUIAssetDataProvider AssetDataProvider { get; }
        /// <summary>
        /// global:: picks the interface declared outside any namespace, so a same-named type in an
        /// imported namespace cannot be chosen instead.
        /// </summary>
        global::ICursorController CursorController { get; }
    }
}
