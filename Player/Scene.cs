// The host's part for the builder: the scene's game objects with the project's components, their
// serialized fields set as the scene file would set them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UIElements;

namespace WorldBuilder.Player
{
    public static class Scene
    {
        /// <summary>The scene's game objects, each with its components; a UIDocument gets its view.</summary>
        static readonly (string Name, Type[] Components)[] s_Objects =
        {
            ("ApplicationStarter", new[] { typeof(WorldBuilder.Core.ApplicationStarter) }),
            ("StartUI", new[] { typeof(UIDocument), typeof(WorldBuilder.UI.UIProjectsScreenController), typeof(UIStartMenuController) }),
            ("CreateProjectScreen", new[] { typeof(UIDocument), typeof(WorldBuilder.UI.UICreateProjectScreenController) }),
            ("HUD", new[] { typeof(UIDocument), typeof(WorldBuilder.UI.UISideBarController), typeof(WorldBuilder.UI.MenuController) }),
            ("SettingsMenu", new[] { typeof(WorldBuilder.UI.UISettingsMenuController), typeof(WorldBuilder.UI.UISettingsThemesPageController), typeof(WorldBuilder.UI.UISettingsToolsPageController) }),
            ("LocationManager", new[] { typeof(WorldBuilder.UI.UILocationManagerController) }),
            ("AssetManager", new[] { typeof(WorldBuilder.UI.UIAssetManagerController) }),
            ("LoadingScreen", new[] { typeof(UIDocument), typeof(WorldBuilder.UI.UILoadingScreenController) }),
            ("ProgressScreen", new[] { typeof(UIDocument), typeof(WorldBuilder.UI.UIProgressScreenController) }),
            ("ReferenceProvider", new[] { typeof(WorldBuilder.Plugins.ReferenceProvider) }),
            ("PluginProvider", new[] { typeof(WorldBuilder.Plugins.PluginProvider) }),
            ("ProcessManager", new[] { typeof(Daltavio.Processes.ProcessManager) }),
            ("CommandSystem", new[] { typeof(WorldBuilder.Core.Commands.CommandSystem) }),
            ("TestModeManager", new[] { typeof(WorldBuilder.Core.TestModeManager), typeof(WorldBuilder.Core.Utils.ExternalProcessManager) }),
            ("ParameterSystem", new[] { typeof(WorldBuilder.Parameter.ParameterSystem) }),
            ("UIElementFactory", new[] { typeof(WorldBuilder.UI.UIElementFactory) }),
            ("LocalizationSystem", new[] { typeof(WorldBuilder.Core.Localization.LocalizationSystem) }),
            ("IconProvider", new[] { typeof(WorldBuilder.UI.IconProvider) }),
            ("PopupSystem", new[] { typeof(UIDocument), typeof(WorldBuilder.UI.PopupSystem) }),
            ("ColorPicker", new[] { typeof(UIDocument), typeof(WorldBuilder.UI.UIColorPickerController) }),
            ("UICustomThemeLoader", new[] { typeof(WorldBuilder.UI.UICustomThemeLoader) }),
            ("SignalsManager", new[] { typeof(Signals.SignalsManager) }),
            ("ObjectManager", new[] { typeof(Core.Components.ObjectManager) }),
            ("LogicRunner", new[] { typeof(Nodes.LogicRunner) }),
            ("LogicController", new[] { typeof(UI.UILogicEditorController), typeof(Nodes.NodeTreeVisualizer) }),
            ("LogicSimulation", new[] { typeof(UI.UILogicSimulationController) }),
            ("SearchDialogPrefab", new[] { typeof(UIDocument), typeof(Nodes.SearchDialog) }),
            ("Cursor", new[] { typeof(CursorController) }),
            ("AssetDataProvider", new[] { typeof(WorldBuilder.UI.UIAssetDataProvider) }),
            ("AssetsManager", new[] { typeof(WorldBuilder.AssetManagment.SpecialAssetsProvider), typeof(WorldBuilder.AssetManagment.PlacingManager), typeof(WorldBuilder.AssetManagment.AssetsManager) }),
            ("WorldMenu", new[] { typeof(UIDocument), typeof(WorldBuilder.UI.UIWorldMenuController), typeof(WorldBuilder.UI.UIMultiuserPageController), typeof(WorldBuilder.UI.UIExportPageController), typeof(WorldBuilder.UI.UIPublishingTargetsPageController), typeof(WorldBuilder.UI.UIPublishingPageController) }),
            ("DeveloperDashboard", new[] { typeof(UIDocument), typeof(WorldBuilder.UI.UIDeveloperDashboardController) }),
            ("SignalsManagerController", new[] { typeof(Signals.UISignalsManagerController) }),
            ("SignalSelectionPanel", new[] { typeof(UIDocument), typeof(UI.UISignalSelectionPanel) }),
            ("StyleColorProvider", new[] { typeof(UI.UIStyleColorProvider) }),
            ("Camera", new[] { typeof(Camera), typeof(Editor.CameraController), typeof(MouseHandler) }),
            ("WorldEditor", new[] { typeof(Editor.WorldEditor) }),
            ("LocationView", new[] { typeof(UI.UILocationViewController), typeof(UI.UITopToolBar), typeof(UI.UILocationViewObjectHierarchyController), typeof(UI.UIInspectorController), typeof(UI.UIPlacingToolbarController), typeof(UI.UIObjectManipulatorTools), typeof(UI.UISkyboxSelector), typeof(UISunDataEditor) }),
            ("Sun", new[] { typeof(Core.SunComponent) }),
            ("StartPoint", new[] { typeof(Core.StartPointComponent), typeof(BoxCollider) }),
        };

        /// <summary>
        /// Fields the scene sets by hand: a reference to the component on the named object, a text,
        /// or an event's call of a method of the scene's component of that type.
        /// </summary>
        static readonly (Type Component, string Field, object Value)[] s_Values =
        {
            (typeof(WorldBuilder.Plugins.ReferenceProvider), "m_StartUIDocument", "StartUI"),
            (typeof(WorldBuilder.Plugins.ReferenceProvider), "m_HUDDocument", "HUD"),
            (typeof(WorldBuilder.UI.UITopToolBar), "m_Document", "HUD"),
            (typeof(WorldBuilder.UI.UILocationViewObjectHierarchyController), "m_Document", "HUD"),
            (typeof(WorldBuilder.UI.UIInspectorController), "m_Document", "HUD"),
            (typeof(WorldBuilder.UI.UISkyboxSelector), "m_Document", "HUD"),
            (typeof(UISunDataEditor), "m_Document", "HUD"),
            (typeof(WorldBuilder.UI.UIProjectsScreenController), "m_Homepage", "https://example.org/"),
            (typeof(WorldBuilder.UI.UIProjectsScreenController), "m_OnNewProject", (typeof(WorldBuilder.UI.UICreateProjectScreenController), "Show")),
        };

        /// <summary>Loads the builder's scene; the camera stands as the scene file places it, 1.6 m up and 10 m back.</summary>
        public static List<GameObject> Load()
        {
            List<GameObject> objects = Load(s_Objects);
            objects.Single(o => o.name == "Camera").transform.position = new Vector3(0f, 1.6f, -10f);
            return objects;
        }

        /// <summary>
        /// Creates every object inactive, sets the serialized fields, then activates them all but the
        /// prefabs (the objects named ...Prefab), which stay assets that copies are made of.
        /// </summary>
        public static List<GameObject> Load(params (string Name, Type[] Components)[] scene)
        {
            var objects = new List<GameObject>();
            foreach (var (name, componentTypes) in scene)
            {
                var gameObject = new GameObject(name, false) { isPrefabAsset = name.EndsWith("Prefab") };
                foreach (Type type in componentTypes)
                    gameObject.AddComponent(type);
                objects.Add(gameObject);
            }
            var components = objects.SelectMany(o => o.GetComponentsInChildren<Component>(true)).ToList();
            foreach (Component component in components)
                SetSerializedFields(component, components);
            foreach (var (type, fieldName, value) in s_Values)
            {
                foreach (Component component in components.Where(type.IsInstanceOfType))
                    SetValue(component, type.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public), value, components);
            }
            foreach (GameObject gameObject in objects.Where(o => !o.isPrefabAsset))
                gameObject.SetActive(true);
            return objects;
        }

        /// <summary>
        /// A reference goes to a component of the field's type, on the same object first, a GameObject
        /// reference to the object named after the field, a style sheet to the USS file named after the
        /// class that declares it, a template field to the view named after its class and the field
        /// (see TemplateName) or else to UI/X.uxml for a field m_X; a UIDocument's view is the UXML
        /// named after the other component on its object, where there is one.
        /// </summary>
        static void SetSerializedFields(Component component, List<Component> components)
        {
            if (component is UIDocument document)
            {
                Component controller = component.gameObject.GetComponentsInChildren<MonoBehaviour>(true)
                    .FirstOrDefault(c => !(c is UIDocument));
                if (controller != null && File.Exists(ViewPath(controller.GetType().Name)))
                    document.visualTreeAsset = VisualTreeAsset.Load(ViewPath(controller.GetType().Name));
                return;
            }
            SetFields(component, component, components);
        }

        /// <summary>
        /// Sets the serialized fields of a component or of a [Serializable] object it holds. A
        /// missing [Serializable] object is made, as loading a scene makes it, and its fields are
        /// set in turn.
        /// </summary>
        static void SetFields(object owner, Component component, List<Component> components)
        {
            for (Type type = owner.GetType(); type != null && type.Assembly != typeof(Component).Assembly && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // The scene's layer masks take every layer.
                    if (field.FieldType == typeof(LayerMask) && field.IsDefined(typeof(SerializeField)))
                        field.SetValue(owner, (LayerMask)~0);
                    if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.GetValue(owner) != null)
                        continue;
                    if (typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType.IsInterface)
                    {
                        object target = components.FirstOrDefault(c => c.gameObject == component.gameObject && field.FieldType.IsInstanceOfType(c))
                            ?? components.FirstOrDefault(c => !c.gameObject.isPrefabAsset && field.FieldType.IsInstanceOfType(c));
                        field.SetValue(owner, target);
                    }
                    else if (field.FieldType == typeof(StyleSheet) && File.Exists(ViewPath(type.Name, ".uss")))
                        field.SetValue(owner, StyleSheet.Load(ViewPath(type.Name, ".uss")));
                    else if (field.FieldType == typeof(GameObject))
                        field.SetValue(owner, components.Select(c => c.gameObject).FirstOrDefault(g => g.name == ObjectName(field.Name)));
                    else if (field.FieldType == typeof(VisualTreeAsset) && File.Exists(ViewPath(TemplateName(type, field))))
                        field.SetValue(owner, VisualTreeAsset.Load(ViewPath(TemplateName(type, field))));
                    else if (field.FieldType.IsClass && field.FieldType.IsSerializable && field.FieldType.Assembly != typeof(object).Assembly
                        && !typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
                    {
                        object value = Activator.CreateInstance(field.FieldType, true);
                        field.SetValue(owner, value);
                        SetFields(value, component, components);
                    }
                    else if (field.FieldType == typeof(VisualTreeAsset) && File.Exists(ViewPath(field.Name.Substring(2))))
                        field.SetValue(owner, VisualTreeAsset.Load(ViewPath(field.Name.Substring(2))));
                }
            }
        }

        /// <summary>A template field m_XTemplate (or m_X) of a class C is the view UI/C.X.uxml.</summary>
        static string TemplateName(Type type, FieldInfo field)
        {
            string name = field.Name.StartsWith("m_") ? field.Name.Substring(2) : field.Name;
            return type.Name + "." + (name.EndsWith("Template") ? name.Substring(0, name.Length - "Template".Length) : name);
        }

        /// <summary>A GameObject field m_X or m_XGO refers to the object named X.</summary>
        static string ObjectName(string fieldName)
        {
            string name = fieldName.StartsWith("m_") ? fieldName.Substring(2) : fieldName;
            return name.EndsWith("GO") ? name.Substring(0, name.Length - 2) : name;
        }

        static string ViewPath(string viewName, string extension = ".uxml") => Path.Combine(AppContext.BaseDirectory, "UI", viewName + extension);

        /// <summary>Sets a field from the table of fields the scene sets by hand; a missing object leaves the reference as the loader set it.</summary>
        static void SetValue(Component component, FieldInfo field, object value, List<Component> components)
        {
            if (value is ValueTuple<Type, string> call)
            {
                Component target = components.FirstOrDefault(call.Item1.IsInstanceOfType);
                if (target != null)
                    ((UnityEngine.Events.UnityEvent)field.GetValue(component)).AddListener(() => call.Item1.GetMethod(call.Item2).Invoke(target, null));
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType))
            {
                Component target = components.FirstOrDefault(c => c.gameObject.name == (string)value && field.FieldType.IsInstanceOfType(c));
                if (target != null)
                    field.SetValue(component, target);
            }
            else
                field.SetValue(component, value);
        }
    }
}
