/*
 * Exercises a location's objects in a scene built by the constructor. That scene holds a builder
 * object with a UI document, popup system, reference provider, object manager, an empty progress
 * screen and a command runner, plus a sun and a start point. One test saves a location through the
 * save prompt, reopens the project and checks that objects, their data components, the sun and the
 * start point come back from the zip. Others cover the "No" answer, how data changes and incoming
 * signals drive engine components, object lookup by Guid, and how the sun and start point apply
 * location data.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Daltavio.Processes;
using UnityEngine;
using UnityEngine.UIElements;
using UnityEngine.Video;
using WorldBuilder.Core;
using WorldBuilder.Core.Commands;
using WorldBuilder.Core.Components;
using WorldBuilder.Plugins;
using WorldBuilder.Plugins.UI;
using WorldBuilder.Settings;
using WorldBuilder.Signals;
using WorldBuilder.UI;
using Xunit;

/// <summary>
/// The location's objects and their data components: saved into the location's zip through the
/// save prompt and created again when the location loads.
/// </summary>
public class LocationObjectsTests : IDisposable
{
    /// <summary>Stands in for the progress screen that the program shows while a location loads.</summary>
    class ProgressScreen : MonoBehaviour, IUIProgressScreen
    {
        /// <summary>
        /// Does nothing, so loading a location shows no progress UI.
        /// </summary>
        public void Show(Process process) { }
    }

    /// <summary>Runs each command at once, as the program's command system does with a project open.</summary>
    class CommandRunner : CommandSystemBase
    {
        /// <summary>
        /// Looks up the reference provider on every command, which finds the one added to the
        /// builder object.
        /// </summary>
        public override void ExecuteCommand(Command command) => command.Do(FindAnyObjectByType<ReferenceProvider>());
    }

    readonly GameObject m_Builder;
    readonly GameObject m_Sun;
    readonly GameObject m_StartPoint;
    readonly UIDocument m_Document;

    public LocationObjectsTests()
    {
        // Points the application's data root at a fresh temp folder so each test instance writes
        // its own files.
        Environment.SetEnvironmentVariable(Application.DataRootVariable, RepoPaths.NewTempFolder());
        m_Builder = new GameObject("Builder", false);
        m_Document = m_Builder.AddComponent<UIDocument>();
        var popupSystem = m_Builder.AddComponent<PopupSystem>();
        // The popup system's private m_Document field is filled by reflection, so its popups are
        // built in this document, where PopupButton searches.
        typeof(PopupSystem).GetField("m_Document", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(popupSystem, m_Document);
        m_Builder.AddComponent<ReferenceProvider>();
        m_Builder.AddComponent<ObjectManager>();
        m_Builder.AddComponent<ProgressScreen>();
        m_Builder.AddComponent<CommandRunner>();
        m_Builder.SetActive(true);
        m_Sun = new GameObject("Sun");
        m_Sun.AddComponent<SunComponent>();
        m_StartPoint = new GameObject("StartPoint");
        m_StartPoint.AddComponent<StartPointComponent>();
    }

    public void Dispose()
    {
        // Copied with ToList so the loop does not walk the manager's live collection while objects
        // are being destroyed.
        foreach (ObjectIdentifierData objectData in ObjectManager.Instance.Objects.ToList())
            UnityEngine.Object.Destroy(objectData.gameObject);
        UnityEngine.Object.Destroy(m_Builder);
        UnityEngine.Object.Destroy(m_Sun);
        UnityEngine.Object.Destroy(m_StartPoint);
        // Unity's Destroy takes effect at the end of a frame, so one step clears everything queued
        // above before the next test.
        FrameLoop.Step();
    }

    /// <summary>
    /// Loads the location and steps up to five frames until it becomes current, failing the test if
    /// it never does.
    /// </summary>
    static void LoadAndWait(Project project, Location location)
    {
        project.TryLoadLocation(location);
        for (int i = 0; i < 5 && LocationManager.CurrentLocation != location; i++)
            FrameLoop.Step();
        Assert.Same(location, LocationManager.CurrentLocation);
    }

    /// <summary>An object as the placing tool makes it: identifier, visibility and transform first.</summary>
    static GameObject Place(string name, params Type[] components)
    {
        // The object starts named "Unknown"; ChangeName below gives it the real name, which the
        // reload test reads back from the GameObject.
        var gameObject = new GameObject("Unknown");
        gameObject.AddComponent<ObjectIdentifierData>();
        gameObject.AddComponent<VisibilityData>();
        // The three base components go on first; the reloaded object's component list is later
        // expected in this same order.
        gameObject.AddComponent<TransformData>();
        foreach (Type type in components)
            gameObject.AddComponent(type);
        gameObject.GetComponent<ObjectIdentifierData>().ChangeName(name);
        // Registration is what lets ObjectManager return the object by its Guid and list it in
        // Objects.
        ObjectManager.Instance.RegisterObject(gameObject.GetComponent<ObjectIdentifierData>());
        return gameObject;
    }

    /// <summary>
    /// Returns null when no element has the text, which the tests use to check that the popup has
    /// closed.
    /// </summary>
    Button PopupButton(string text) => TestScene.FindByText<Button>(m_Document.rootVisualElement, text);

    [Fact]
    public void SavedLocationLoadsWithItsObjectsComponentsAndData()
    {
        string projectPath = RepoPaths.NewTempFolder();
        var project = new Project(projectPath, new SettingsSystem(), new BuilderProjectSettings());
        // The new location becomes current over the next frames, so the loop waits up to five of
        // them for it.
        Assert.True(project.TryCreateLocation("Forest"));
        for (int i = 0; i < 5 && LocationManager.CurrentLocation?.Name != "Forest"; i++)
            FrameLoop.Step();
        Location forest = LocationManager.CurrentLocation;

        GameObject lamp = Place("Lamp", typeof(LightData));
        lamp.GetComponent<TransformData>().ChangePosition(new Vector3(1, 2, 3));
        // Scale is set on the Transform itself, not through TransformData, yet the reload is still
        // expected to restore (2, 2, 2).
        lamp.transform.localScale = new Vector3(2, 2, 2);
        lamp.GetComponent<TransformData>().ChangeRotation(new Vector3(0, 90, 0));
        lamp.GetComponent<TransformData>().ChangeCenterOffset(new Vector3(0, 0.5f, 0));
        var light = lamp.GetComponent<LightData>();
        light.ChangeColor(new Color(1, 0.5f, 0.25f));
        light.ChangeRange(7);
        light.ChangeIntensity(2.5f);
        light.ChangeIsShadowEnabled(true);
        Guid rangeSignal = Guid.NewGuid();
        // A Guid with no signal behind it; only the id is expected back after the reload.
        light.RangeSignalConnector.AddIncoming(rangeSignal);
        lamp.GetComponent<ObjectIdentifierData>().Tags.Add("lamp");

        GameObject screen = Place("Screen", typeof(VideoScreenData), typeof(TriggerZoneData));
        var video = screen.GetComponent<VideoScreenData>();
        video.ChangeVideoUrl("http://example.org/clip.mp4");
        video.ChangeIsLooping(true);
        video.ChangeScreenType(ScreenData.ScreenTypes.Fit);
        video.ChangeHeight(2, false);
        screen.GetComponent<TriggerZoneData>().ChangeSize(new Vector3(3, 4, 5));
        // Hidden before saving, so the reloaded screen must come back inactive.
        screen.GetComponent<VisibilityData>().ChangeVisibility(false);
        Guid lampId = lamp.GetComponent<ObjectIdentifierData>().Guid;
        Guid screenId = screen.GetComponent<ObjectIdentifierData>().Guid;

        // Written straight into the location data; after the reload the sun's Light is expected to
        // carry intensity 3 as well.
        forest.LocationData.SunData.Intensity = 3;
        // The move is wrapped in StartSelection and EndSelection, and the reloaded location data
        // is expected to hold the new position (4, 0, -2).
        m_StartPoint.GetComponent<StartPointComponent>().StartSelection();
        m_StartPoint.transform.position = new Vector3(4, 0, -2);
        m_StartPoint.GetComponent<StartPointComponent>().EndSelection();

        bool continued = false;
        // The command only opens the popup; the continuation runs after a button is clicked, hence
        // the false check before the click.
        new AskForSavingLoadedLocationCommand(() => continued = true).Execute();
        Assert.False(continued);
        PopupButton("Yes").SendEvent(new ClickEvent());
        Assert.True(continued);
        // Answering closes the popup, so no "Yes" button is left.
        Assert.Null(PopupButton("Yes"));

        // The project opened again reads the location from its zip alone.
        var reopened = new Project(projectPath, new SettingsSystem(), new BuilderProjectSettings());
        LoadAndWait(reopened, reopened.GetLocationByName("Forest"));
        // Loading the location again destroys the earlier objects, and Unity's == null is true for
        // destroyed objects.
        Assert.True(lamp == null && screen == null);

        var objects = ObjectManager.Instance.Objects;
        // Objects come back in the order they were placed.
        Assert.Equal(new[] { "Lamp", "Screen" }, objects.Select(x => x.Name));
        GameObject lampAgain = ObjectManager.Instance.GetObjectIdentifierData(lampId).gameObject;
        GameObject screenAgain = ObjectManager.Instance.GetObjectIdentifierData(screenId).gameObject;
        Assert.Equal("Lamp", lampAgain.name);
        Assert.Equal(new[] { typeof(ObjectIdentifierData), typeof(VisibilityData), typeof(TransformData), typeof(LightData) },
            lampAgain.GetComponents<DataComponentBase>().Select(x => x.GetType()));
        Assert.Equal("(1.00, 2.00, 3.00)", lampAgain.transform.position.ToString());
        Assert.Equal("(2.00, 2.00, 2.00)", lampAgain.transform.localScale.ToString());
        Assert.Equal(90f, lampAgain.transform.eulerAngles.y, 3);
        Assert.Equal(0.5f, lampAgain.GetComponent<TransformData>().CenterOffset.y);
        Assert.Equal(new[] { "lamp" }, lampAgain.GetComponent<ObjectIdentifierData>().Tags);
        Light lampLight = lampAgain.GetComponent<Light>();
        // The shadow flag set on LightData shows up on the Light as soft shadows.
        Assert.Equal((1f, 0.5f, 0.25f, 7f, 2.5f, LightShadows.Soft),
            (lampLight.color.r, lampLight.color.g, lampLight.color.b, lampLight.range, lampLight.intensity, lampLight.shadows));
        Assert.Equal(new[] { rangeSignal.ToString() }, lampAgain.GetComponent<LightData>().RangeSignalConnector.IncomingSignalGuids);

        Assert.False(screenAgain.activeSelf);
        var videoAgain = screenAgain.GetComponent<VideoScreenData>();
        // The test never sets the width; 1.6 is the width the component itself reports for a Fit
        // screen of height 2.
        Assert.Equal((ScreenData.ScreenTypes.Fit, 1.6f, 2f, true), (videoAgain.ScreenType, videoAgain.Width, videoAgain.Height, videoAgain.IsLooping));
        Assert.Equal("http://example.org/clip.mp4", screenAgain.GetComponent<VideoPlayer>().url);
        Assert.Equal("(3.00, 4.00, 5.00)", screenAgain.GetComponent<BoxCollider>().size.ToString());

        Location forestAgain = LocationManager.CurrentLocation;
        Assert.Equal(3f, forestAgain.LocationData.SunData.Intensity);
        Assert.Equal(3f, m_Sun.GetComponent<Light>().intensity);
        Assert.Equal((4f, 0f, -2f), (forestAgain.LocationData.StartPointData.Position.x, forestAgain.LocationData.StartPointData.Position.y, forestAgain.LocationData.StartPointData.Position.z));
    }

    [Fact]
    public void NoKeepsTheZipAndStillContinues()
    {
        string projectPath = RepoPaths.NewTempFolder();
        var project = new Project(projectPath, new SettingsSystem(), new BuilderProjectSettings());
        project.TryCreateLocation("Empty");
        for (int i = 0; i < 5 && LocationManager.CurrentLocation?.Name != "Empty"; i++)
            FrameLoop.Step();
        Place("Box");

        bool continued = false;
        new AskForSavingLoadedLocationCommand(() => continued = true).Execute();
        PopupButton("No").SendEvent(new ClickEvent());

        Assert.True(continued);
        using ZipArchive archive = ZipFile.OpenRead(LocationManager.CurrentLocation.LocationPath);
        using var reader = new StreamReader(archive.GetEntry("Location.json").Open());
        Assert.Equal("[]", reader.ReadToEnd());
    }

    [Fact]
    public void ChangesDriveTheEngineComponentsAndIncomingSignals()
    {
        // One object carries both LightData and VideoScreenData so that the signals below can
        // drive them together.
        GameObject lamp = Place("Lamp", typeof(LightData), typeof(VideoScreenData));
        var light = lamp.GetComponent<LightData>();
        light.ChangeColor(new Color(0, 1, 0));
        light.ChangeIsShadowEnabled(true);
        // The later false wins, leaving the Light with no shadows.
        light.ChangeIsShadowEnabled(false);
        Assert.Equal((0f, 1f, LightShadows.None), (lamp.GetComponent<Light>().color.r, lamp.GetComponent<Light>().color.g, lamp.GetComponent<Light>().shadows));

        var connected = new FloatSignal("Level", false);
        light.RangeSignalConnector.AddIncoming(connected.Id);
        light.IntensitySignalConnector.AddIncoming(connected.Id);
        // Both connectors listen to the same signal, so one change sets range and intensity to
        // 12.5. The unconnected "Other" signal at 99 changes neither.
        connected.ChangeValue(12.5f);
        new FloatSignal("Other", false).ChangeValue(99f);
        Assert.Equal((12.5f, 12.5f), (light.Range, lamp.GetComponent<Light>().range));
        Assert.Equal(12.5f, lamp.GetComponent<Light>().intensity);

        var visibility = lamp.GetComponent<VisibilityData>();
        var shown = new BoolSignal("Shown", false);
        shown.ChangeValue(true);
        visibility.IsVisibleSignalConnector.AddIncoming(shown.Id);
        // Setting the connected signal to false hides the object and clears IsVisible.
        shown.ChangeValue(false);
        Assert.False(lamp.activeSelf || visibility.IsVisible);
        // A direct change still shows the object after the signal last said false.
        visibility.ChangeVisibility(true);
        Assert.True(lamp.activeSelf);

        var video = lamp.GetComponent<VideoScreenData>();
        video.ChangeVideoUrl("file:///clip.mp4");
        video.ChangePlayOnStart(true);
        // The same boolean signal now also drives playback, so setting it true starts the video.
        video.IsPlayingSignalConnector.AddIncoming(shown.Id);
        shown.ChangeValue(true);
        // ChangePlayOnStart shows up on the VideoPlayer as playOnAwake.
        Assert.True(video.IsPlaying && lamp.GetComponent<VideoPlayer>().playOnAwake);
        video.Stop();
        Assert.False(video.IsPlaying);

        // Perspective fixes the width and Orthographic the height; the other side keeps the proportions.
        video.ChangeWidth(3.2f, false);
        // Width 3.2 gives height 3.2 × 9 / 16 = 1.8.
        Assert.Equal(1.8f, video.Height, 4);
        video.ChangeScreenType(ScreenData.ScreenTypes.Orthographic);
        video.ChangeHeight(0.9f, false);
        // In Orthographic, height 0.9 gives width 0.9 × 16 / 9 = 1.6.
        Assert.Equal(1.6f, video.Width, 4);
        video.ChangeWidth(2f, false);
        // Changing the width leaves the Orthographic height at 0.9.
        Assert.Equal(0.9f, video.Height, 4);
    }

    [Fact]
    public void ObjectManagerFindsObjectsByIdUntilDestroyed()
    {
        GameObject box = Place("Box");
        Guid id = box.GetComponent<ObjectIdentifierData>().Guid;

        Assert.Same(box.GetComponent<ObjectIdentifierData>(), ObjectManager.Instance.GetObjectIdentifierData(id));
        // An unknown Guid gives null rather than an exception.
        Assert.Null(ObjectManager.Instance.GetObjectIdentifierData(Guid.NewGuid()));
        UnityEngine.Object.Destroy(box);
        // The destroy takes effect at this frame step; after it the manager neither returns nor
        // lists the object.
        FrameLoop.Step();
        Assert.Null(ObjectManager.Instance.GetObjectIdentifierData(id));
        Assert.Empty(ObjectManager.Instance.Objects);
    }

    [Fact]
    public void SunAndStartPointTakeTheLocationData()
    {
        m_Sun.GetComponent<SunComponent>().ApplyLocationSunData(new SunData { Color = new Color(1, 0.9f, 0.8f), Intensity = 2, XAngle = 45, YAngle = -90 });
        Assert.Equal((0.9f, 2f), (m_Sun.GetComponent<Light>().color.g, m_Sun.GetComponent<Light>().intensity));
        // YAngle -90 reads back as 270 because eulerAngles are reported between 0 and 360.
        Assert.Equal("(45.00, 270.00, 0.00)", m_Sun.transform.eulerAngles.ToString());

        var startPoint = m_StartPoint.GetComponent<StartPointComponent>();
        // A rotation is passed as well, but only the position is checked.
        startPoint.SetStartPoint(new StartPointData { Position = new Vector3(1, 2, 3), Rotation = new Vector3(0, 30, 0) });
        Assert.Equal("(1.00, 2.00, 3.00)", m_StartPoint.transform.position.ToString());
    }
}
