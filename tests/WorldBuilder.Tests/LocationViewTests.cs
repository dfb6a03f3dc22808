/*
 * Drives the location view in a TestScene holding the Player's systems, the world editor, a camera
 * and the view's controllers. Tests act as a user: clicking elements, sending keys, and moving and
 * pressing the mouse over the world with one frame step per move. They cover listing and selecting
 * objects both ways and each inspector view reading and writing its component, a theory over the
 * s_Views table. They also cover the sun, skybox and start point being stored and saved into the
 * location's zip, and those editors with no location loaded. Dispose destroys the registered
 * objects, then the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.AssetManagment;
using WorldBuilder.Core;
using WorldBuilder.Core.Commands;
using WorldBuilder.Core.Components;
using WorldBuilder.Core.Localization;
using WorldBuilder.Editor;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.Serialization;
using WorldBuilder.Settings;
using WorldBuilder.UI;
using Xunit;
using static UiScene;

/// <summary>
/// The location view as the Player's scene joins it: the object list, selection in the list and
/// in the world, the inspector and its views, the sun, the skybox, the start point and saving.
/// </summary>
public class LocationViewTests : IDisposable
{
    /// <summary>Runs each command at once, as the program's command system does with a project open.</summary>
    class CommandRunner : CommandSystemBase
    {
        public override void ExecuteCommand(Command command) => command.Do(FindAnyObjectByType<ReferenceProvider>());
    }

    /// <summary>
    /// Each tuple names a scene object and the components it gets; as a field initialiser this
    /// builds the scene before the constructor runs.
    /// </summary>
    readonly TestScene m_Scene = new TestScene(
        ("ReferenceProvider", new[] { typeof(ReferenceProvider), typeof(CommandRunner) }),
        ("UIElementFactory", new[] { typeof(UIElementFactory) }),
        ("LocalizationSystem", new[] { typeof(LocalizationSystem) }),
        ("IconProvider", new[] { typeof(IconProvider) }),
        ("PopupSystem", new[] { typeof(UIDocument), typeof(PopupSystem) }),
        ("ColorPicker", new[] { typeof(UIDocument), typeof(UIColorPickerController) }),
        ("ProgressScreen", new[] { typeof(UIDocument), typeof(UIProgressScreenController) }),
        ("ObjectManager", new[] { typeof(ObjectManager) }),
        ("PluginProvider", new[] { typeof(PluginProvider) }),
        ("LogicRunner", new[] { typeof(WorldBuilder.Signals.SignalsManager), typeof(WorldBuilder.Nodes.LogicRunner) }),
        ("AssetsManager", new[] { typeof(SpecialAssetsProvider), typeof(PlacingManager), typeof(AssetsManager), typeof(UIAssetDataProvider) }),
        ("LogicSimulation", new[] { typeof(UILogicSimulationController) }),
        ("Camera", new[] { typeof(Camera), typeof(CameraController), typeof(MouseHandler) }),
        ("WorldEditor", new[] { typeof(WorldEditor) }),
        ("LocationView", new[] { typeof(UIDocument), typeof(UILocationViewController), typeof(UITopToolBar), typeof(UILocationViewObjectHierarchyController), typeof(UIInspectorController), typeof(UISignalSelectionPanel), typeof(UIPlacingToolbarController), typeof(UIObjectManipulatorTools), typeof(UISkyboxSelector), typeof(UISunDataEditor) }),
        ("Sun", new[] { typeof(SunComponent) }),
        ("StartPoint", new[] { typeof(StartPointComponent), typeof(BoxCollider) }));

    readonly VisualElement m_Page;
    readonly WorldEditor m_Editor;
    string m_ProjectPath;

    public LocationViewTests()
    {
        // The screen points clicked in the tests assume this camera position, for example (960,
        // 390) for the start point at the origin and (1240, 390) for an object 3 m to its right.
        m_Scene.Get<Camera>().transform.position = new Vector3(0f, 1.6f, -10f);
        m_Page = m_Scene.Get<UILocationViewController>().GetComponent<UIDocument>().rootVisualElement;
        m_Editor = m_Scene.Get<WorldEditor>();
        // Hands the asset providers found among the plugins to the assets manager; the skybox
        // dropdown and the text-asset search in the tests use these.
        m_Scene.Get<AssetsManager>().Setup(m_Scene.Get<PluginProvider>().GetPlugins<IAssetsProvider>());
        // Opens the location view on its page so the toolbar, inspector and panels exist before
        // any test runs.
        m_Scene.Get<UILocationViewController>().OnMenuOpenClose(true, m_Page);
    }

    public void Dispose()
    {
        // Copied with ToList so the loop does not walk the manager's live collection while objects
        // are destroyed.
        foreach (ObjectIdentifierData objectData in ObjectManager.Instance.Objects.ToList())
            UnityEngine.Object.Destroy(objectData.gameObject);
        m_Scene.Dispose();
    }

    Location NewLocation(string name)
    {
        // Each new location gets a fresh project folder, kept in m_ProjectPath for Reopen.
        m_ProjectPath = RepoPaths.NewTempFolder();
        new Project(m_ProjectPath, new SettingsSystem(), new BuilderProjectSettings()).TryCreateLocation(name);
        // Waits until the current location belongs to this new project, not to one left over from
        // before.
        TestScene.RunUntil(() => LocationManager.CurrentLocation?.ProjectPath == m_ProjectPath);
        return LocationManager.CurrentLocation;
    }

    /// <summary>The project opened again, reading the location from its zip alone.</summary>
    static void Reopen(string projectPath, string name)
    {
        var project = new Project(projectPath, new SettingsSystem(), new BuilderProjectSettings());
        Location location = project.GetLocationByName(name);
        project.TryLoadLocation(location);
        TestScene.RunUntil(() => LocationManager.CurrentLocation == location);
    }

    /// <summary>An object as the placing tool makes it: identifier, visibility and transform first.</summary>
    static GameObject Place(string name, params Type[] components)
    {
        var gameObject = new GameObject(name);
        // The base components go first, matching the order of the inspector buttons expected
        // later: ObjectIdentifier, Visibility, Transform, then the rest.
        foreach (Type type in new[] { typeof(ObjectIdentifierData), typeof(VisibilityData), typeof(TransformData) }.Concat(components))
            gameObject.AddComponent(type);
        gameObject.GetComponent<ObjectIdentifierData>().ChangeName(name);
        ObjectManager.Instance.RegisterObject(gameObject.GetComponent<ObjectIdentifierData>());
        return gameObject;
    }

    /// <summary>
    /// Single throws if no registered object has the name or if several do.
    /// </summary>
    static GameObject Named(string name) => ObjectManager.Instance.Objects.Single(x => x.Name == name).gameObject;

    /// <summary>The mouse over the world, as the Player's mouse line moves and presses it.</summary>
    static void Mouse(float x, float y, bool? pressed = null)
    {
        // With no pressed value this only moves the mouse; with one it also sets button 0. The
        // frame step lets the editor see the change.
        Input.SetMousePosition(new Vector3(x, y, 0f));
        if (pressed.HasValue)
            Input.SetMouseButton(0, pressed.Value);
        FrameLoop.Step();
    }

    static void ClickWorld(float x, float y)
    {
        // Press and release land on separate frames, as a real click would.
        Mouse(x, y, true);
        Mouse(x, y, false);
    }

    /// <summary>A key as the Player's key line presses it: on the focused element.</summary>
    static void Key(KeyCode keyCode) =>
        (VisualElement.focusedElement?.panel != null ? VisualElement.focusedElement : UIDocument.PanelRoot).SendEvent(new KeyDownEvent { keyCode = keyCode });

    void EditMenu(string item)
    {
        // The toolbar's first button opens the edit menu; the item is then looked up on the panel
        // root, where the menu is shown.
        Click(m_Page.Q("ToolBar").Q<Button>());
        Click(ButtonNamed(UIDocument.PanelRoot, item));
    }

    /// <summary>The first element of the type after the label with the text, with the text when given.</summary>
    static T After<T>(VisualElement under, string label, string text = null) where T : VisualElement =>
        Descendants(under).SkipWhile(e => !(e is Label l && l.text == label)).OfType<T>().First(e => text == null || (e as TextElement)?.text == text);

    static DropdownField Dropdown(VisualElement under, string label) => Descendants(under).OfType<DropdownField>().First(d => d.label == label);

    static Button IconButton(VisualElement under, string icon) =>
        Descendants(under).OfType<Button>().First(b => b.Children().Any(i => i.style.backgroundImage.value.texture?.name == icon));

    static bool IsSelected(VisualElement tab) => tab.ClassListContains("selection-entry--selected");

    /// <summary>
    /// The inspector's direct child buttons: one per data component of the selected object, or a
    /// single count button when several are selected.
    /// </summary>
    Button[] InspectorButtons => m_Page.Q("Inspector").Children().OfType<Button>().ToArray();

    [Fact]
    public void OpenedLocationListsItsObjectsAndSelectionGoesBothWays()
    {
        Location forest = NewLocation("Forest");
        Place("Lamp", typeof(LightData));
        Place("Zone", typeof(TriggerZoneData)).transform.position = new Vector3(3, 0, 0);
        LocationSerializer.SaveLocation(forest);
        Reopen(m_ProjectPath, "Forest");
        Assert.Equal("Forest", m_Page.Q<Label>("LocationViewLocationNameLabel").text);

        EditMenu("Toggle location object list");
        VisualElement list = m_Page.Q("LocationObjectListPanel");
        Assert.Equal(new[] { "Lamp", "Zone" }, Descendants(list).OfType<Label>().Select(l => l.text));

        // The list selects in the world; the inspector shows a button per data component.
        Click(TestScene.FindByText<Label>(list, "Lamp"));
        Assert.Equal(Named("Lamp"), m_Editor.SelectedGameObjects.Single().gameObject);
        Assert.Equal(new[] { "ObjectIdentifier", "Visibility", "Transform", "Light" },
            InspectorButtons.Select(b => b.Q(className: "inspector-button-icon").style.backgroundImage.value.texture.name));
        FrameLoop.Step();

        // A click on the zone (3 m right of the start point, below the middle of the screen) selects it in the list.
        ClickWorld(1240, 390);
        Assert.Equal(Named("Zone"), m_Editor.SelectedGameObjects.Single().gameObject);
        Assert.True(IsRowSelected(list, "Zone") && !IsRowSelected(list, "Lamp"));

        // Its trigger zone's inspector opens from its button; Escape closes it.
        Click(InspectorButtons[3]);
        VisualElement window = m_Page.Q("InspectorWindow");
        // A new trigger zone's size is (1, 1, 1).
        Assert.Equal(new Vector3(1, 1, 1), After<Vector3Field>(window, "Size").value);
        Key(KeyCode.Escape);
        // Escape closes the window, leaving no Vector3 fields in it.
        Assert.Empty(Descendants(window).OfType<Vector3Field>());

        m_Editor.SelectObjects(new[] { Named("Lamp"), Named("Zone") });
        // With two objects selected the inspector shows one button whose label is the count.
        Assert.Equal("2", InspectorButtons.Single().Q<Label>().text);

        ClickWorld(960, 1000);
        // The click at (960, 1000) hits no object, so the selection is cleared and the inspector
        // hidden.
        Assert.Empty(m_Editor.SelectedGameObjects);
        Assert.Equal(DisplayStyle.None, m_Page.Q("Inspector").style.display.value);
    }

    static bool IsRowSelected(VisualElement list, string name) =>
        Descendants(list).First(e => e.ClassListContains(TreeView.itemUssClassName) && TestScene.FindByText<Label>(e, name) != null)
            .ClassListContains(TreeView.itemSelectedVariantUssClassName);

    /// <summary>
    /// Per view: the component, an optional value set before opening, the value the view shows,
    /// the change made in the view, and the component's value read back with the one expected.
    /// </summary>
    static readonly Dictionary<string, (Type Type, Action<Component> Preset, Func<VisualElement, object> Shown, Action<VisualElement> Change, Func<Component, object> Read, object Expected)> s_Views = new()
    {
        ["Transform"] = (typeof(TransformData), c => c.transform.position = new Vector3(0, 0, 4), w => After<Vector3Field>(w, "Position").value,
            w => After<Vector3Field>(w, "Position").value = new Vector3(1, 2, 3), c => c.transform.position, new Vector3(1, 2, 3)),
        ["Light"] = (typeof(LightData), null, w => After<FloatField>(w, "Range").value,
            w => After<FloatField>(w, "Range").value = 7, c => ((LightData)c).Range, 7f),
        ["Visibility"] = (typeof(VisibilityData), null, w => IsSelected(IconButton(w, "Visible")),
            w => Click(IconButton(w, "Hidden")), c => ((VisibilityData)c).IsVisible, false),
        ["TriggerZone"] = (typeof(TriggerZoneData), null, w => After<Vector3Field>(w, "Size").value,
            w => After<Vector3Field>(w, "Size").value = new Vector3(3, 4, 5), c => new Vector3(((TriggerZoneData)c).Width, ((TriggerZoneData)c).Height, ((TriggerZoneData)c).Depth), new Vector3(3, 4, 5)),
        ["SnapField"] = (typeof(SnapFieldData), null, w => Descendants(w).OfType<Button>().First(IsSelected).text,
            w => Click(ButtonNamed(w, "Object")), c => ((SnapFieldData)c).SnapFieldType.ToString(), "Object"),
        // The "None" entry (null) clears the object.
        ["SnapField/Object"] = (typeof(SnapFieldData), c => SnapTo((SnapFieldData)c, Place("Statue", typeof(VisualObjectData))), w => Dropdown(w, "Object").value,
            w => Dropdown(w, "Object").value = "None", c => ObjectManager.Instance.GetObjectIdentifierData(Guid.Parse(((SnapFieldData)c).ObjectGuid))?.Name ?? "None", "None"),
        ["Screen"] = (typeof(ScreenData), null, w => IsSelected(After<Button>(w, "Has Shadow", "on")),
            w => Click(After<Button>(w, "Has Shadow", "on")), c => ((ScreenData)c).HasShadow, true),
        ["ImageScreen"] = (typeof(ImageScreenData), null, w => After<FloatField>(w, "Width").value,
            w => After<FloatField>(w, "Width").value = 3.2f, c => ((ScreenData)c).Width, 3.2f),
        ["ImageCollectionScreen"] = (typeof(ImageCollectionScreenData), null, w => After<FloatField>(w, "Display Interval").value,
            w => After<FloatField>(w, "Display Interval").value = 3, c => ((ImageCollectionScreenData)c).DisplayInterval, 3f),
        ["VideoScreen"] = (typeof(VideoScreenData), c => ((VideoScreenData)c).ChangeVideoUrl("http://example.org/a.mp4"), w => After<TextField>(w, "Video URL").value,
            w => After<TextField>(w, "Video URL").value = "http://example.org/b.mp4", c => ((VideoScreenData)c).VideoUrl, "http://example.org/b.mp4"),
        ["TextObject"] = (typeof(TextObjectData), c => ((TextObjectData)c).ChangeText("Hi"), w => After<TextField>(w, "Text Input").value,
            w => After<TextField>(w, "Text Input").value = "Hello", c => ((TextObjectData)c).Text, "Hello"),
        // With no stored asset the first text asset is shown, and taken.
        ["TextObject/Asset"] = (typeof(TextObjectData), c => { ((TextObjectData)c).SetUseAsset(true); LoadFirstTextAsset(); }, w => Descendants(w).OfType<DropdownField>().First().value,
            w => { }, c => AssetDatabase.Instance.Search(Guid.TryParse(((TextObjectData)c).TextAssetGuid, out Guid id) ? id : Guid.Empty)?.MetaData.Name, "Welcome"),
        ["ObjectIdentifier"] = (typeof(ObjectIdentifierData), null, w => After<TextField>(w, "Name").value,
            w => After<TextField>(w, "Name").value = "Renamed", c => c.gameObject.name, "Renamed"),
    };

    static void SnapTo(SnapFieldData snapField, GameObject target)
    {
        // The snap type is set to Object before the Guid, so the SnapField/Object view opens
        // showing that target.
        snapField.ChangeSnapFieldType(SnapFieldData.SnapFieldTypes.Object);
        snapField.ChangeObjectGuid(target.GetComponent<ObjectIdentifierData>().Guid);
    }

    static void LoadFirstTextAsset()
    {
        // Takes the first text asset the database finds and steps frames until it is loaded; the
        // TextObject/Asset view expects its name, "Welcome".
        Asset text = AssetDatabase.Instance.Search(new List<AssetTypes> { AssetTypes.TextFiles })[0];
        text.Load();
        TestScene.RunUntil(() => text.IsLoaded);
    }

    /// <summary>
    /// One theory case per key of s_Views.
    /// </summary>
    public static TheoryData<string> Views => new TheoryData<string>(s_Views.Keys);

    [Theory]
    [MemberData(nameof(Views))]
    public void EachInspectorViewShowsAValueAndWritesAChangeBack(string view)
    {
        var (type, preset, shown, change, read, expected) = s_Views[view];
        // Except drops the base types, which Place always adds, so they are not added twice; the
        // ObjectIdentifier view thus gets no extra component.
        GameObject thing = Place("Thing", new[] { type }.Except(new[] { typeof(ObjectIdentifierData), typeof(VisibilityData), typeof(TransformData) }).ToArray());
        Component component = thing.GetComponent(type);
        // The preset runs before selection, so the view opens on the preset value.
        preset?.Invoke(component);
        m_Editor.SelectObjects(new[] { thing });

        // The part of the key before "/" names the button's icon, so "SnapField/Object" opens the
        // SnapField view.
        Click(InspectorButtons.Single(b => b.Q(className: "inspector-button-icon").style.backgroundImage.value.texture.name == view.Split('/')[0]));
        VisualElement window = m_Page.Q("InspectorWindow");
        // The view must open showing the component's current value.
        Assert.Equal(read(component), shown(window));
        change(window);

        // A mouse press on the blocking layer (the element below the window) closes the inspector.
        List<VisualElement> layers = m_Page.Children().ToList();
        layers[layers.IndexOf(window) - 1].SendEvent(new MouseDownEvent());
        // Closing removes the window's labels; only then is the written value compared with the
        // expected one.
        Assert.Empty(Descendants(window).OfType<Label>());
        Assert.Equal(expected, read(component));
    }

    [Fact]
    public void SunSkyboxAndStartPointAreStoredInTheLocationAndSavedWithIt()
    {
        Location meadow = NewLocation("Meadow");

        EditMenu("Edit Sun Settings");
        VisualElement sunEditor = m_Page.Q("SundataEditor");
        // The Intensity slider at 100 is expected to give sun intensity 4, both in the location
        // data and on the sun's Light.
        Descendants(sunEditor).OfType<Slider>().Single(s => s.label == "Intensity").value = 100;
        Descendants(sunEditor).OfType<Slider>().Single(s => s.label == "Vertical Angle").value = 30;
        Assert.Equal((4f, 30f), (meadow.LocationData.SunData.Intensity, meadow.LocationData.SunData.XAngle));
        Assert.Equal((4f, 30f), (m_Scene.Get<Light>().intensity, m_Scene.Get<SunComponent>().transform.eulerAngles.x), new Tolerance());

        // The skybox selector hides the sun editor.
        EditMenu("Change Skybox");
        Assert.Equal(DisplayStyle.None, sunEditor.style.display.value);
        Descendants(m_Page.Q("SkyboxSelector")).OfType<DropdownField>().Single().value = "Grid";
        // Choosing "Grid" stores that skybox's asset id in the location data.
        Assert.Equal("e429193b-4cbf-4f79-aa2c-3f9fcc383c86", meadow.LocationData.SkyboxAssetId);

        // The start point (at the origin) is selected, dragged with Move, turned with Rotate and let go.
        Transform startPoint = m_Scene.Get<StartPointComponent>().transform;
        // (960, 390) is where the start point at the origin appears from the camera set in the
        // constructor.
        ClickWorld(960, 390);
        Click(ButtonNamed(m_Page.Q("ToolBar"), "Move"));
        // A 100-pixel drag to the right with Move shifts the start point along x only; z stays at
        // 0.
        Mouse(960, 390, true);
        Mouse(1060, 390);
        Mouse(1060, 390, false);
        Assert.True(startPoint.position.x > 1f && Math.Abs(startPoint.position.z) < 1e-3f);
        Click(ButtonNamed(m_Page.Q("ToolBar"), "Rotate"));
        // A 60-pixel drag with Rotate is expected to turn it 30° about y.
        Mouse(1060, 390, true);
        Mouse(1120, 390);
        Mouse(1120, 390, false);
        // After deselecting, the location data is expected to hold the start point's final
        // position and its 30° turn.
        ClickWorld(960, 1000);
        Assert.Empty(m_Editor.SelectedGameObjects);
        Vector3 position = startPoint.position;
        Assert.Equal((position.x, 30f), (meadow.LocationData.StartPointData.Position.x, meadow.LocationData.StartPointData.Rotation.y), new Tolerance());

        // Yes at the save prompt, then the project opened again.
        new AskForSavingLoadedLocationCommand(null).Execute();
        Click(ButtonNamed(UIDocument.PanelRoot, "Yes"));
        // Moving the start point away first shows that the reload puts it back from the saved
        // data.
        startPoint.position = Vector3.zero;
        Reopen(m_ProjectPath, "Meadow");
        LocationData loaded = LocationManager.CurrentLocation.LocationData;
        Assert.Equal((4f, 30f, "e429193b-4cbf-4f79-aa2c-3f9fcc383c86"), (loaded.SunData.Intensity, loaded.SunData.XAngle, loaded.SkyboxAssetId));
        Assert.Equal((position.x, 30f), (startPoint.position.x, startPoint.eulerAngles.y), new Tolerance());
    }

    [Fact]
    public void SunAndSkyboxEditorsOpenWithNoLocationLoaded()
    {
        // With no location loaded, the sun editor still opens, and opening the skybox editor still
        // hides it.
        LocationManager.ChangeCurrentLocation(null);
        EditMenu("Edit Sun Settings");
        Assert.Equal(DisplayStyle.Flex, m_Page.Q("SundataEditor").style.display.value);
        EditMenu("Change Skybox");
        Assert.Equal(DisplayStyle.None, m_Page.Q("SundataEditor").style.display.value);
    }

    /// <summary>
    /// Treats two float pairs as equal when both items differ by less than 1e-3.
    /// </summary>
    class Tolerance : IEqualityComparer<(float, float)>
    {
        public bool Equals((float, float) a, (float, float) b) => Math.Abs(a.Item1 - b.Item1) < 1e-3f && Math.Abs(a.Item2 - b.Item2) < 1e-3f;
        /// <summary>
        /// Every pair hashes to 0, so Equals alone decides equality.
        /// </summary>
        public int GetHashCode((float, float) value) => 0;
    }
}
