/*
 * Saves publishing targets through a Project and reads them back by building a second Project from
 * the builderProjectSettings.json that the first one wrote. NewProject makes a folder under the
 * scene's DataFolder and loads its projectSettings.json before constructing the Project.
 * FolderTarget adds a property, so the test can see that the saved JSON keeps the subtype and not
 * only the base fields.
 */
using System.IO;
using UnityEngine.UIElements;
using WorldBuilder.Core;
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

    [Fact]
    public void PublishingTargetsAreStoredWithTheirSubtypeAndReadBack()
    {
        using var scene = LoadScene();
        Project project = NewProject(scene, "Targets");
        var kept = new FolderTarget { Name = "Kept", Folder = "/srv/out" };
        project.AddPublishingTarget(kept);
        project.AddPublishingTarget(new PublishingTarget { Name = "Dropped" });
        // Deleting the second target leaves only the FolderTarget, which shows that the delete is
        // written out too.
        project.DeletePublishingTarget(project.PublishingTargets[1]);

        BuilderProjectSettings saved = null;
        Assert.True(WorldBuilder.Core.Utils.FileHelper.TryLoadJson(Path.Combine(project.Path, "builderProjectSettings.json"), ref saved));
        var reopened = new Project(project.Path, new SettingsSystem(), saved);

        var target = Assert.IsType<FolderTarget>(Assert.Single(reopened.PublishingTargets));
        Assert.Equal(("Kept", "/srv/out"), (target.Name, target.Folder));

        // A target of a plugin that is not installed is left out; the project still opens.
        saved.PublishingTargetsJson = saved.PublishingTargetsJson.Insert(1, "{\"$type\":\"GoneTarget, GonePlugin\",\"Name\":\"Lost\"},");
        // Inserting at index 1 puts the unknown-type entry ahead of Kept, so loading must skip it
        // and still read the entry that follows.
        reopened = new Project(project.Path, new SettingsSystem(), saved);
        Assert.Equal("Kept", Assert.Single(reopened.PublishingTargets).Name);
    }
}
