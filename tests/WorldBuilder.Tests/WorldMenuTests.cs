/*
 * Drives the World page controllers as the sidebar opens them, on a project stored on disk. The
 * constructor creates a project folder with the locations Hall and Yard, loads it as the current
 * project, and builds the page inside the World menu's document. Tests click page buttons, answer
 * popups in the panel's PopupLayer, and call Reopen to load the project again from its files,
 * which checks that edits were saved. Background work is awaited with TestScene.RunUntil, and
 * ProcessManager events show the order in which processes run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daltavio.Processes;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using WorldBuilder.Core.Commands;
using WorldBuilder.Core.Localization;
using WorldBuilder.Core.Utils;
using WorldBuilder.Plugins;
using WorldBuilder.Publishing;
using WorldBuilder.Settings;
using WorldBuilder.UI;
using Xunit;

/// <summary>The World page as the sidebar opens it, on a project with two locations, the folder publishing plugin loaded.</summary>
public sealed class WorldMenuTests : IDisposable
{
    class Commands : CommandSystemBase
    {
        /// <summary>
        /// Each command runs at once against the ReferenceProvider that FindAnyObjectByType finds.
        /// </summary>
        public override void ExecuteCommand(Command command) => command.Do(FindAnyObjectByType<ReferenceProvider>());
    }

    /// <summary>
    /// Each entry names one game object and the components added to it; the World menu object
    /// carries every page controller the tests open.
    /// </summary>
    readonly TestScene m_Scene = new TestScene(
        ("ReferenceProvider", new[] { typeof(ReferenceProvider) }),
        ("UIElementFactory", new[] { typeof(UIElementFactory) }),
        ("LocalizationSystem", new[] { typeof(LocalizationSystem) }),
        ("IconProvider", new[] { typeof(IconProvider) }),
        ("PopupSystem", new[] { typeof(UIDocument), typeof(PopupSystem) }),
        ("PluginProvider", new[] { typeof(PluginProvider) }),
        ("ProcessManager", new[] { typeof(ProcessManager) }),
        ("ProgressScreen", new[] { typeof(UIDocument), typeof(UIProgressScreenController) }),
        ("WorldMenu", new[] { typeof(UIDocument), typeof(UIWorldMenuController), typeof(UIMultiuserPageController), typeof(UIExportPageController), typeof(UIPublishingTargetsPageController), typeof(UIPublishingPageController) }),
        ("Commands", new[] { typeof(Commands) }));
    /// <summary>
    /// Holds the built World page; the tests look up sidebar buttons and pages under it.
    /// </summary>
    readonly VisualElement m_Page = new VisualElement();
    readonly string m_Path;
    Project m_Project;

    public WorldMenuTests()
    {
        m_Path = Directory.CreateDirectory(Path.Combine(m_Scene.DataFolder, "World")).FullName;
        LocationCreator.CreateNewLocation(m_Path, "Hall");
        LocationCreator.CreateNewLocation(m_Path, "Yard");
        // The project must be current before BuildPage runs.
        Reopen();
        m_Scene.Get<UIWorldMenuController>().GetComponent<UIDocument>().rootVisualElement.Add(m_Page);
        // BuildPage(true, m_Page) builds the page the way the sidebar does when it opens it.
        m_Scene.Get<UIWorldMenuController>().BuildPage(true, m_Page);
    }

    public void Dispose()
    {
        // LocationManager is used statically, so the current location is cleared to keep it from
        // reaching the next test.
        LocationManager.ChangeCurrentLocation(null);
        m_Scene.Dispose();
    }

    /// <summary>Opens the project again from its files, as loading a project does.</summary>
    void Reopen()
    {
        var settings = new SettingsSystem();
        settings.Load(Path.Combine(m_Path, "projectSettings.json"));
        var builderSettings = new BuilderProjectSettings();
        FileHelper.TryLoadJson(Path.Combine(m_Path, "builderProjectSettings.json"), ref builderSettings);
        // m_Project is replaced on each call, so assertions made after Reopen read the copy loaded
        // from disk.
        ProjectManager.SetCurrentProject(m_Project = new Project(m_Path, settings, builderSettings));
    }

    static void Click(VisualElement element) => element.SendEvent(new ClickEvent());

    VisualElement Open(string item)
    {
        // Clicks the button named after the item, steps one frame, and returns the element named
        // item + "Page", which is null if no such page was built.
        Click(m_Page.Q<Button>(item));
        UnityEngine.FrameLoop.Step();
        return m_Page.Q(item + "Page");
    }

    /// <summary>
    /// Clicks the button with that text inside the panel's popup layer.
    /// </summary>
    static void Answer(string button) => Click(TestScene.FindByText<Button>(UIDocument.PanelRoot.Q("PopupLayer"), button));

    /// <summary>The table row (or tile) holding the text, up to the element that holds a button or toggle too.</summary>
    static VisualElement Row(VisualElement page, string text)
    {
        VisualElement row = TestScene.FindByText<Label>(page, text);
        // Climbs from the label to its nearest ancestor that contains a toggle or a button; the
        // result is null when the label is missing or no ancestor qualifies.
        while (row != null && row.Q<Toggle>() == null && row.Q<Button>() == null)
            row = row.parent;
        return row;
    }

    static List<T> All<T>(VisualElement root) where T : VisualElement =>
        root.Children().SelectMany(All<T>).Prepend(root as T).Where(e => e != null).ToList();

    [Fact]
    public void MultiuserSettingsAreReadBackAndAnExportOfTheChosenLocationsCarriesThemToThePublishingPage()
    {
        VisualElement multiuser = Open("Multiuser");
        Click(multiuser.Q<Toggle>());
        multiuser.Q<TextField>().value = "10.0.0.5";
        multiuser.Q<IntegerField>().value = 9000;
        // No save button is clicked, so the toggle, address and port must be written to the
        // project files as they change for Reopen to read them back.
        Reopen();
        multiuser = Open("Multiuser");
        Assert.Equal((true, "10.0.0.5", 9000), (multiuser.Q<Toggle>().value, multiuser.Q<TextField>().value, multiuser.Q<IntegerField>().value));

        // With Hall current and Yard clicked, the export is expected to contain Hall.zip but no
        // Yard.zip.
        LocationManager.ChangeCurrentLocation(m_Project.GetLocationByName("Hall"));
        VisualElement export = Open("Export");
        // Waits until the Export button exists before the page is used.
        TestScene.RunUntil(() => TestScene.FindByText<Button>(export, "Export") != null);
        Click(TestScene.FindByText<Button>(export, "Yard"));
        Click(TestScene.FindByText<Button>(export, "Export"));
        UIDocument.PanelRoot.Q("PopupLayer").Q<TextField>().value = "Tour";
        Answer("Export");
        Answer("No");
        // Waits until the export has been added to the project.
        TestScene.RunUntil(() => m_Project.Exports.Length == 1);

        string folder = Path.Combine(m_Path, "Exports", "Tour");
        Assert.Equal((true, false), (File.Exists(Path.Combine(folder, "Hall.zip")), File.Exists(Path.Combine(folder, "Yard.zip"))));
        string vrml = File.ReadAllText(Path.Combine(folder, "Hall.vrml"));
        Assert.Contains("<MultiuserMode>Enabled</MultiuserMode>", vrml);
        Assert.Contains("<Param name=\"multiuser_address\">10.0.0.5</Param>", vrml);
        Assert.Contains("<Param name=\"multiuser_port\">9000</Param>", vrml);
        // The new export is expected to be listed by name on the Publishing page.
        Assert.NotNull(TestScene.FindByText<Label>(Open("Publishing"), "Tour"));
    }

    [Fact]
    public void APublishingTargetIsAddedEditedKeptOverReopeningAndRemovedAfterThePrompt()
    {
        VisualElement targets = Open("Publishing Target");
        Click(TestScene.FindByText<Button>(targets, "Add Publishing Target"));
        VisualElement window = UIDocument.PanelRoot.Q("CreatePublishingTargetWindow");
        // Folder is the only publishing plugin loaded, and the creation window offers it by
        // default.
        Assert.Equal("Folder", window.Q<DropdownField>().value);
        window.Q<TextField>().value = "Site";
        Click(TestScene.FindByText<Button>(window, "Create"));
        TestScene.RunUntil(() => Row(targets, "Site") != null);

        // The first button in the row opens the edit popup, whose second text field holds the
        // folder.
        Click(All<Button>(Row(targets, "Site"))[0]);
        All<TextField>(UIDocument.PanelRoot.Q("PopupLayer"))[1].value = "/srv/site";
        Answer("Save");
        Reopen();
        targets = Open("Publishing Target");
        PublishingTarget target = m_Project.PublishingTargets.Single();
        // Folder is declared on the plugin's target type, so it is read through dynamic.
        Assert.Equal(("Site", "/srv/site"), (target.Name, (string)((dynamic)target).Folder));
        Assert.NotNull(TestScene.FindByText<Label>(Row(targets, "Site"), "Folder"));

        // The second button in the row asks for confirmation before the target is removed, and
        // after Reopen the project has no targets left.
        Click(All<Button>(Row(targets, "Site"))[1]);
        Answer("Yes");
        TestScene.RunUntil(() => Row(targets, "Site") == null);
        Reopen();
        Assert.Empty(m_Project.PublishingTargets);
    }

    [Fact]
    public void PublishingCopiesTheOneChosenExportToEachChosenTargetInTurnAndARemovedExportLeavesTheDisk()
    {
        IPublishingPlugin plugin = m_Scene.Get<PluginProvider>().GetPlugins<IPublishingPlugin>().Single();
        foreach (string name in new[] { "Tour", "Walk" })
        {
            var export = new Export(m_Project, name);
            // A file named after the export is written into its folder so that each published copy
            // can be checked for the same content.
            File.WriteAllText(Path.Combine(export.ExportPath, name + ".vrml"), name);
            m_Project.AddExport(export);
        }
        foreach (string name in new[] { "A", "B" })
        {
            // CreatePublishingTarget returns the plugin's own target type, whose Folder is set
            // through dynamic.
            dynamic target = plugin.CreatePublishingTarget(name);
            target.Folder = Path.Combine(m_Scene.DataFolder, "Site" + name);
            m_Project.AddPublishingTarget(target);
        }
        var steps = new List<string>();
        var processes = m_Scene.Get<ProcessManager>();
        processes.OnProcessAdded += process => steps.Add("start " + process.Name);
        processes.OnProcessFinished += process => steps.Add("end " + process.Name);

        VisualElement publishing = Open("Publishing");
        Toggle tour = Row(publishing, "Tour").Q<Toggle>(), walk = Row(publishing, "Walk").Q<Toggle>();
        // Clicking Walk and then Tour leaves only Tour checked, so at most one export is chosen at
        // a time.
        Click(walk);
        Click(tour);
        Assert.Equal((true, false), (tour.value, walk.value));
        Click(Row(publishing, "A").Q<Toggle>());
        Click(Row(publishing, "B").Q<Toggle>());
        Click(TestScene.FindByText<Button>(publishing, "Publish"));
        // The run is complete once the parent process, "Publishing processes", has finished.
        TestScene.RunUntil(() => steps.Contains("end Publishing processes"));

        // The publish processes run one after another: Tour to A ends before Tour to B starts.
        Assert.Equal(new[] { "start Publish Tour to A", "end Publish Tour to A", "start Publish Tour to B", "end Publish Tour to B" },
            steps.Where(step => step.Contains(" to ")));
        foreach (string site in new[] { "SiteA", "SiteB" })
            Assert.Equal("Tour", File.ReadAllText(Path.Combine(m_Scene.DataFolder, site, "Tour", "Tour.vrml")));

        // The last button in the Walk row removes that export after the Yes prompt, and its folder
        // is expected to be gone from disk.
        Click(All<Button>(Row(publishing, "Walk")).Last());
        Answer("Yes");
        TestScene.RunUntil(() => Row(publishing, "Walk") == null);
        Assert.False(Directory.Exists(Path.Combine(m_Path, "Exports", "Walk")));
    }

    [Fact]
    public void ATargetWhosePluginIsMissingIsListedOnBothPagesAndLeftOutWhenPublishing()
    {
        var export = new Export(m_Project, "Tour");
        File.WriteAllText(Path.Combine(export.ExportPath, "Tour.vrml"), "Tour");
        m_Project.AddExport(export);
        // A bare PublishingTarget with only a name has no plugin behind it.
        m_Project.AddPublishingTarget(new PublishingTarget { Name = "Lost" });
        dynamic site = m_Scene.Get<PluginProvider>().GetPlugins<IPublishingPlugin>().Single().CreatePublishingTarget("Site");
        site.Folder = Path.Combine(m_Scene.DataFolder, "Site");
        m_Project.AddPublishingTarget(site);
        var ended = new List<string>();
        m_Scene.Get<ProcessManager>().OnProcessFinished += process => ended.Add(process.Name);

        Assert.NotNull(Row(Open("Publishing Target"), "Lost"));
        VisualElement publishing = Open("Publishing");
        // All three rows are checked; the finished run is expected to place a copy in Site's
        // folder even though Lost was also chosen.
        foreach (string row in new[] { "Tour", "Lost", "Site" })
            Click(Row(publishing, row).Q<Toggle>());
        Click(TestScene.FindByText<Button>(publishing, "Publish"));
        TestScene.RunUntil(() => ended.Contains("Publishing processes"));
        Assert.True(File.Exists(Path.Combine(m_Scene.DataFolder, "Site", "Tour", "Tour.vrml")));
    }
}
