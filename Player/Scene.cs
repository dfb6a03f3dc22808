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
            ("WorldMenu", new[] { typeof(WorldBuilder.UI.UIWorldMenuController) }),
            ("AssetManager", new[] { typeof(WorldBuilder.UI.UIAssetManagerController) }),
            ("LocationView", new[] { typeof(WorldBuilder.UI.UILocationViewController) }),
            ("SignalsManager", new[] { typeof(WorldBuilder.Signals.UISignalsManagerController) }),
            ("Logic", new[] { typeof(WorldBuilder.UI.UILogicEditorController) }),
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
        };

        /// <summary>
        /// Fields the scene sets by hand: a reference to the component on the named object, a text,
        /// or an event's call of a method of the scene's component of that type.
        /// </summary>
        static readonly (Type Component, string Field, object Value)[] s_Values =
        {
            (typeof(WorldBuilder.Plugins.ReferenceProvider), "m_StartUIDocument", "StartUI"),
            (typeof(WorldBuilder.Plugins.ReferenceProvider), "m_HUDDocument", "HUD"),
            (typeof(WorldBuilder.UI.UIProjectsScreenController), "m_Homepage", "https://example.org/"),
            (typeof(WorldBuilder.UI.UIProjectsScreenController), "m_OnNewProject", (typeof(WorldBuilder.UI.UICreateProjectScreenController), "Show")),
        };

        /// <summary>Loads the builder's scene.</summary>
        public static List<GameObject> Load() => Load(s_Objects);

        /// <summary>Creates every object inactive, sets the serialized fields, then activates them all.</summary>
        public static List<GameObject> Load(params (string Name, Type[] Components)[] scene)
        {
            var objects = new List<GameObject>();
            foreach (var (name, componentTypes) in scene)
            {
                var gameObject = new GameObject(name, false);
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
            foreach (GameObject gameObject in objects)
                gameObject.SetActive(true);
            return objects;
        }

        /// <summary>
        /// A reference goes to a component of the field's type, on the same object first; a UIDocument's
        /// view is the UXML named after the other component on its object, where there is one; a
        /// template field m_X is the view UI/X.uxml.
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
                    if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.GetValue(owner) != null)
                        continue;
                    if (typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType.IsInterface)
                    {
                        object target = components.FirstOrDefault(c => c.gameObject == component.gameObject && field.FieldType.IsInstanceOfType(c))
                            ?? components.FirstOrDefault(field.FieldType.IsInstanceOfType);
                        field.SetValue(owner, target);
                    }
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

        /// <summary>Sets a field from the table of fields the scene sets by hand; a missing object leaves a reference null.</summary>
        static void SetValue(Component component, FieldInfo field, object value, List<Component> components)
        {
            if (value is ValueTuple<Type, string> call)
            {
                Component target = components.FirstOrDefault(call.Item1.IsInstanceOfType);
                if (target != null)
                    ((UnityEngine.Events.UnityEvent)field.GetValue(component)).AddListener(() => call.Item1.GetMethod(call.Item2).Invoke(target, null));
            }
            else if (typeof(Component).IsAssignableFrom(field.FieldType))
                field.SetValue(component, components.FirstOrDefault(c => c.gameObject.name == (string)value && field.FieldType.IsInstanceOfType(c)));
            else
                field.SetValue(component, value);
        }

        static string ViewPath(string viewName) => Path.Combine(AppContext.BaseDirectory, "UI", viewName + ".uxml");
    }
}
