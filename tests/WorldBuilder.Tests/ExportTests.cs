/*
 * Tests of the export command against a small project on disk. LoadProject builds a test scene
 * with a reference provider and a progress screen, then creates a "World" folder with two
 * locations, Hall and Yard. It writes multiuser settings and makes the project current. Each test
 * runs an ExportCommand and steps the scene until the export is listed or its folder disappears.
 * It then checks the exported files, the project's export list or the progress screen, and
 * disposes the scene through a using declaration.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using WorldBuilder.Core.Commands;
using WorldBuilder.Plugins;
using WorldBuilder.Settings;
using WorldBuilder.UI;
using Xunit;

public class ExportTests
{
    /// <summary>
    /// Builds the scene and project that each test starts from; the caller owns the returned scene
    /// and must dispose it.
    /// </summary>
    static (TestScene, Project) LoadProject()
    {
        var scene = new TestScene(
            ("References", new[] { typeof(ReferenceProvider) }),
            ("Progress", new[] { typeof(UIDocument), typeof(UIProgressScreenController) }));
        // CreateDirectory also returns an existing folder, so FullName always gives the absolute
        // project path.
        string path = Directory.CreateDirectory(Path.Combine(scene.DataFolder, "World")).FullName;
        LocationCreator.CreateNewLocation(path, "Hall");
        LocationCreator.CreateNewLocation(path, "Yard");
        var settings = new SettingsSystem();
        // The settings file lives inside the project folder. The multiuser values written next are
        // what the first test later finds in the VRML: mode enabled and port 7777.
        settings.Load(Path.Combine(path, "projectSettings.json"));
        settings.WriteBool("MultiuserEnable", true, true);
        settings.WriteString("MultiuserAddress", "127.0.0.1", true);
        settings.WriteInt("MultiuserPort", 7777, true);
        var project = new Project(path, settings, new BuilderProjectSettings());
        ProjectManager.SetCurrentProject(project);
        return (scene, project);
    }

    [Fact]
    public void ExportWritesEachLocationAndItsVrmlAndListsTheExport()
    {
        var (scene, project) = LoadProject();
        using var _ = scene;

        new ExportCommand("Release", project.Locations.ToList()).Do(scene.Get<ReferenceProvider>());
        // The export runs over later frames, so RunUntil keeps stepping until the finished export
        // appears in the project's list.
        TestScene.RunUntil(() => project.Exports.Length == 1);

        string folder = Path.Combine(project.ExportsPath, "Release");
        Assert.Equal("Release", project.Exports[0].Name);
        // Each exported location gets its own zip, named after the location.
        Assert.True(File.Exists(Path.Combine(folder, "Hall.zip")) && File.Exists(Path.Combine(folder, "Yard.zip")));
        string vrml = File.ReadAllText(Path.Combine(folder, "Yard.vrml"));
        Assert.Contains("<Name visibile=\"True\" color=\"#FFFFFF\">World - Yard</Name>", vrml);
        Assert.Contains("<MultiuserMode>Enabled</MultiuserMode>", vrml);
        Assert.Contains("<Param name=\"multiuser_port\">7777</Param>", vrml);
        // The zip link is written with the %DOMAIN% token left in place, followed by the
        // location's zip name.
        Assert.Contains("%DOMAIN%/Yard.zip", vrml);

        project.DeleteExport(project.Exports[0]);
        // Deleting the export also removes its folder on disk.
        Assert.False(Directory.Exists(folder));
    }

    [Fact]
    public void AFailedExportLeavesNoFolder()
    {
        var (scene, project) = LoadProject();
        using var _ = scene;
        string folder = Directory.CreateDirectory(Path.Combine(project.ExportsPath, "Again")).FullName;
        // A directory named Hall.zip sits where the Hall zip must be written, so the export fails
        // partway. The whole "Again" folder is expected to go, including the part made here.
        Directory.CreateDirectory(Path.Combine(folder, "Hall.zip"));

        new ExportCommand("Again", new List<Location> { project.GetLocationByName("Hall") }).Do(scene.Get<ReferenceProvider>());
        // The wait is on the folder vanishing rather than on Exports, because a failed export
        // never adds an entry.
        TestScene.RunUntil(() => !Directory.Exists(folder));

        Assert.Empty(project.Exports);
    }

    [Fact]
    public void AnExportWhoseFirstStepFailsEndsAndItsProgressScreenGoes()
    {
        var (scene, project) = LoadProject();
        using var _ = scene;
        string folder = Directory.CreateDirectory(Path.Combine(project.ExportsPath, "Again")).FullName;
        // A directory in the way of "world-builder-loader" makes the export's first step fail.
        Directory.CreateDirectory(Path.Combine(folder, "world-builder-loader"));

        new ExportCommand("Again", project.Locations.ToList()).Do(scene.Get<ReferenceProvider>());
        TestScene.RunUntil(() => !Directory.Exists(folder));

        // Once the failed export ends, the progress screen's root is expected to be hidden again.
        Assert.Equal(DisplayStyle.None, scene.Get<UIDocument>().rootVisualElement.style.display.value);
    }

    [Fact]
    public void ExportingAgainUnderTheSameNameReplacesTheExport()
    {
        var (scene, project) = LoadProject();
        using var _ = scene;
        string folder = Path.Combine(project.ExportsPath, "Release");
        new ExportCommand("Release", project.Locations.ToList()).Do(scene.Get<ReferenceProvider>());
        TestScene.RunUntil(() => project.Exports.Length == 1);
        // Clearing the dirty flag lets the second run's success show up as the flag being set
        // again.
        project.SetAreExportsDirty(false);

        new ExportCommand("Release", project.Locations.ToList()).Do(scene.Get<ReferenceProvider>());
        // Either the flag rising (success) or the folder vanishing (failure) ends the wait; the
        // asserts below then tell which one happened.
        TestScene.RunUntil(() => project.AreExportsDirty || !Directory.Exists(folder));

        Assert.True(File.Exists(Path.Combine(folder, "Hall.zip")) && File.Exists(Path.Combine(folder, "Yard.vrml")));
        // The second export under the same name replaces the first rather than adding another
        // entry.
        Assert.Equal("Release", Assert.Single(project.Exports).Name);
    }
}
