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
            ("StartMenu", new[] { typeof(UIDocument), typeof(UIStartMenuController) }),
            ("ReferenceProvider", new[] { typeof(WorldBuilder.Plugins.ReferenceProvider) }),
            ("UIElementFactory", new[] { typeof(WorldBuilder.UI.UIElementFactory) }),
            ("LocalizationSystem", new[] { typeof(WorldBuilder.Core.Localization.LocalizationSystem) }),
            ("IconProvider", new[] { typeof(WorldBuilder.UI.IconProvider) }),
            ("PopupSystem", new[] { typeof(UIDocument), typeof(WorldBuilder.UI.PopupSystem) }),
            ("ColorPicker", new[] { typeof(UIDocument), typeof(WorldBuilder.UI.UIColorPickerController) }),
            ("UICustomThemeLoader", new[] { typeof(WorldBuilder.UI.UICustomThemeLoader) }),
            ("ObjectManager", new[] { typeof(Core.Components.ObjectManager) }),
            ("PluginProvider", new[] { typeof(Plugins.PluginProvider) }),
            ("LogicSimulation", new[] { typeof(UI.UILogicSimulationController) }),
            ("Camera", new[] { typeof(Camera), typeof(Editor.CameraController), typeof(MouseHandler) }),
            ("WorldEditor", new[] { typeof(Editor.WorldEditor) }),
            ("LocationView", new[] { typeof(UIDocument), typeof(UI.UILocationViewController), typeof(UI.UITopToolBar), typeof(UI.UILocationViewObjectHierarchyController), typeof(UI.UIInspectorController), typeof(UI.UISignalSelectionPanel), typeof(UI.UIPlacingToolbarController), typeof(UI.UIObjectManipulatorTools), typeof(UI.UISkyboxSelector), typeof(UISunDataEditor) }),
            ("Sun", new[] { typeof(Core.SunComponent) }),
            ("StartPoint", new[] { typeof(Core.StartPointComponent), typeof(BoxCollider) }),
        };

        /// <summary>Loads the builder's scene; the camera stands as the scene file places it, 1.6 m up and 10 m back.</summary>
        public static List<GameObject> Load()
        {
            List<GameObject> objects = Load(s_Objects);
            objects.Single(o => o.name == "Camera").transform.position = new Vector3(0f, 1.6f, -10f);
            return objects;
        }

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
            foreach (GameObject gameObject in objects)
                gameObject.SetActive(true);
            return objects;
        }

        /// <summary>
        /// A reference goes to a component of the field's type, on the same object first; a UIDocument's
        /// view is the UXML named after the other component on its object, where there is one.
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
                }
            }
        }

        static string ViewPath(string viewName) => Path.Combine(AppContext.BaseDirectory, "UI", viewName + ".uxml");
    }
}
