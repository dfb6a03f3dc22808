using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Daltavio.Processes;
using Newtonsoft.Json;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using WorldBuilder.Core.Processes;
using WorldBuilder.Plugins;
using WorldBuilder.Publishing;
using WorldBuilder.Settings;
using WorldBuilder.UI;
using Xunit;

public class ProjectTests
{
    class FolderTarget : PublishingTarget
    {
        public string Folder { get; set; }
    }

    static TestScene LoadScene() => new TestScene(
        ("References", new[] { typeof(ReferenceProvider) }),
        ("Progress", new[] { typeof(UIDocument), typeof(UIProgressScreenController) }),
        ("Loading", new[] { typeof(UIDocument), typeof(UILoadingScreenController) }));

    static Project NewProject(TestScene scene, string name)
    {
        string path = Directory.CreateDirectory(Path.Combine(scene.DataFolder, name)).FullName;
        var settings = new SettingsSystem();
        settings.Load(Path.Combine(path, "projectSettings.json"));
        return new Project(path, settings, new BuilderProjectSettings());
    }

    static string ReadEntry(string zipPath, string entry)
    {
        using var archive = ZipFile.OpenRead(zipPath);
        using var reader = new StreamReader(archive.GetEntry(entry).Open());
        return reader.ReadToEnd();
    }

    [Fact]
    public void CreateLoadRenameAndDeleteLocations()
    {
        using var scene = LoadScene();
        Project project = NewProject(scene, "Locations");

        Assert.True(project.TryCreateLocation("Forest"));
        Location forest = project.GetLocationByName("Forest");
        Assert.Equal("[]", ReadEntry(forest.LocationPath, "Location.json"));
        TestScene.RunUntil(() => LocationManager.CurrentLocation == forest);
        Assert.Equal("Forest", forest.LocationData.LocationName);
        Assert.Contains("\"LastOpenLocation\":\"Forest\"", File.ReadAllText(Path.Combine(project.Path, "builderProjectSettings.json")));
        Assert.False(project.TryCreateLocation("Forest"));

        Assert.True(project.TryCreateLocation("Hill"));
        Assert.True(project.TryRenameLocation(forest, "Lake"));
        Location lake = project.GetLocationByName("Lake");
        Assert.False(File.Exists(forest.LocationPath));
        Assert.Equal("Lake", JsonConvert.DeserializeObject<LocationData>(ReadEntry(lake.LocationPath, "LocationData.json")).LocationName);
        Assert.False(project.TryRenameLocation(lake, "Hill"));
        Assert.False(project.TryRenameLocation(lake, ""));

        project.DeleteLocation(lake);
        Assert.False(File.Exists(lake.LocationPath));
        Assert.Equal(new[] { "Hill" }, project.Locations.Select(l => l.Name));
    }

    [Fact]
    public void PublishingTargetsAreStoredWithTheirSubtypeAndReadBack()
    {
        using var scene = LoadScene();
        Project project = NewProject(scene, "Targets");
        var kept = new FolderTarget { Name = "Kept", Folder = "/srv/out" };
        project.AddPublishingTarget(kept);
        project.AddPublishingTarget(new PublishingTarget { Name = "Dropped" });
        project.DeletePublishingTarget(project.PublishingTargets[1]);

        BuilderProjectSettings saved = null;
        Assert.True(WorldBuilder.Core.Utils.FileHelper.TryLoadJson(Path.Combine(project.Path, "builderProjectSettings.json"), ref saved));
        var reopened = new Project(project.Path, new SettingsSystem(), saved);

        var target = Assert.IsType<FolderTarget>(Assert.Single(reopened.PublishingTargets));
        Assert.Equal(("Kept", "/srv/out"), (target.Name, target.Folder));
    }

    [Fact]
    public void OpeningAProjectLoadsItsSettingsAndLastOpenLocation()
    {
        using var scene = LoadScene();
        string path = Directory.CreateDirectory(Path.Combine(scene.DataFolder, "Open")).FullName;
        LocationCreator.CreateNewLocation(path, "A");
        LocationCreator.CreateNewLocation(path, "B");
        File.WriteAllText(Path.Combine(path, "projectSettings.json"), "{\"MultiuserPort\":\"9000\"}");
        File.WriteAllText(Path.Combine(path, "builderProjectSettings.json"), "{\"LastOpenLocation\":\"B\"}");

        var process = new LoadProjectProcess(scene.Get<UILoadingScreenController>(), new ProjectData { name = "Open", path = path });
        process.Start();
        TestScene.RunUntil(process.IsFinished);

        Assert.Equal(Process.ProcessStatus.SUCCESS, process.Status);
        Assert.Equal(path, ProjectManager.CurrentProject.Path);
        Assert.Equal(9000, ProjectManager.CurrentProject.ProjectSettings.ReadInt("MultiuserPort", 0));
        Assert.Equal("B", LocationManager.CurrentLocation.Name);
        Assert.Equal("B", LocationManager.CurrentLocation.LocationData.LocationName);
    }

    [Fact]
    public void OpeningAProjectWhoseFolderIsGoneFailsWithItsMessage()
    {
        using var scene = LoadScene();
        string path = Path.Combine(scene.DataFolder, "Gone");
        var loading = scene.Get<UILoadingScreenController>();

        var process = new LoadProjectProcess(loading, new ProjectData { name = "Gone", path = path });
        process.Start();
        TestScene.RunUntil(process.IsFinished);

        Assert.Equal(Process.ProcessStatus.Failed, process.Status);
        Assert.Equal("Project path does not exist:\n" + path,
            loading.GetComponent<UIDocument>().rootVisualElement.Q<Label>("LoadingLabel").text);
    }
}
