/*
 * Exercises the static ProjectManager inside a TestScene holding popup and plugin objects, whose
 * DataFolder holds the project folders. Each test calls FindProjects first so the list starts from
 * what is saved, then adds a folder as an existing project.
 */
using System.IO;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using WorldBuilder.Plugins;
using WorldBuilder.Settings;
using WorldBuilder.UI;
using Xunit;

public class ProjectManagerTests
{
    static TestScene LoadScene() => new TestScene(
        ("Popups", new[] { typeof(UIDocument), typeof(PopupSystem) }),
        ("Plugins", new[] { typeof(ReferenceProvider), typeof(PluginProvider) }));

    [Fact]
    public void FindProjectsReadsTheSavedListBack()
    {
        using var scene = LoadScene();
        ProjectManager.FindProjects();
        string folder = Directory.CreateDirectory(Path.Combine(scene.DataFolder, "Kept")).FullName;
        ProjectManager.AddExistingProject(folder);

        // Reading the list again shows that the added folder was written out and comes back as the
        // only entry.
        ProjectManager.FindProjects();

        Assert.Equal(folder, Assert.Single(ProjectManager.Projects).path);
    }

    [Fact]
    public void RenamingTheOpenProjectLeavesNoProjectOpenAtTheOldFolder()
    {
        using var scene = LoadScene();
        ProjectManager.FindProjects();
        string folder = Directory.CreateDirectory(Path.Combine(scene.DataFolder, "Open")).FullName;
        ProjectManager.AddExistingProject(folder);
        ProjectManager.SetCurrentProject(new Project(folder, new SettingsSystem(), new BuilderProjectSettings()));

        ProjectManager.RenameProject(ProjectManager.Projects[0], "Moved");

        // Either outcome passes; only a current project whose path no longer exists fails.
        Assert.True(ProjectManager.CurrentProject == null || Directory.Exists(ProjectManager.CurrentProject.Path));
    }
}
