/*
 * Sets the data root to a fresh temp folder, adds the UI components to one inactive game object,
 * fills their private references by reflection, then activates the object, adds Root to the
 * document and steps a frame. Dispose undoes this in reverse order. The static helpers give tests
 * clicks, lookup of buttons by text, a depth-first walk over descendants, and UXML views loaded
 * from temp files.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Core.Components;
using WorldBuilder.Core.Localization;
using WorldBuilder.Plugins;
using WorldBuilder.UI;

/// <summary>
/// The UI library's scene objects on one game object, wired as the scene wires them, for one
/// test; Root is an element in the panel for the test's own elements.
/// </summary>
sealed class UiScene : IDisposable
{
    readonly GameObject m_Object = new GameObject("UI", false);

    public ReferenceProvider Provider { get; }
    public UIElementFactory Factory { get; }
    public PopupSystem Popups { get; }
    public ObjectManager Objects { get; }
    public VisualElement Root { get; } = new VisualElement { name = "TestRoot" };

    public UiScene()
    {
        // Each scene gets its own data root, so settings files saved by one test can't reach
        // another.
        Environment.SetEnvironmentVariable(Application.DataRootVariable, RepoPaths.NewTempFolder());
        var document = m_Object.AddComponent<UIDocument>();
        Provider = m_Object.AddComponent<ReferenceProvider>();
        Factory = m_Object.AddComponent<UIElementFactory>();
        Popups = m_Object.AddComponent<PopupSystem>();
        Objects = m_Object.AddComponent<ObjectManager>();
        m_Object.AddComponent<LocalizationSystem>();
        m_Object.AddComponent<IconProvider>();
        var picker = m_Object.AddComponent<UIColorPickerController>();
        var inspector = m_Object.AddComponent<UIInspectorController>();
        // The tree view factory is a plain object that is handed to the element factory through
        // m_HierachyTreeViewFactory.
        var treeFactory = new UIHierachyTreeViewFactory();
        Set(treeFactory, "m_ObjectManager", Objects);
        Set(treeFactory, "m_InspectorController", inspector);
        Set(Factory, "m_ReferenceProvider", Provider);
        Set(Factory, "m_SignalConnectorFactory", new UISignalConnectorFactory());
        Set(Factory, "m_HierachyTreeViewFactory", treeFactory);
        Set(Popups, "m_Document", document);
        Set(picker, "m_Document", document);
        Set(picker, "m_ReferenceProvider", Provider);
        m_Object.SetActive(true);
        document.rootVisualElement.Add(Root);
        // One frame step after activation lets the components run their first update before a test
        // begins.
        FrameLoop.Step();
    }

    /// <summary>
    /// A wrong field name makes GetField return null, so SetValue then throws.
    /// </summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    public static void Click(VisualElement element) => element.SendEvent(new ClickEvent());

    /// <summary>The shown button with that text under the element.</summary>
    public static Button ButtonNamed(VisualElement under, string text) =>
        Descendants(under).OfType<Button>().Single(b => b.text == text);

    /// <summary>
    /// Yields each child before that child's own descendants, giving a depth-first pre-order that
    /// excludes the element itself.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<VisualElement> Descendants(VisualElement element) =>
        element.Children().SelectMany(child => new[] { child }.Concat(Descendants(child)));

    public static VisualTreeAsset View(string uxml)
    {
        // Each call writes to a new temp folder, so views loaded earlier are never overwritten.
        string path = Path.Combine(RepoPaths.NewTempFolder(), "view.uxml");
        File.WriteAllText(path, "<ui:UXML xmlns:ui=\"UnityEngine.UIElements\">" + uxml + "</ui:UXML>");
        return VisualTreeAsset.Load(path);
    }

    public void Dispose()
    {
        // Root is detached before the object is destroyed, and the frame step lets the deferred
        // Destroy complete before the next test.
        Root.RemoveFromHierarchy();
        UnityEngine.Object.Destroy(m_Object);
        FrameLoop.Step();
    }
}
