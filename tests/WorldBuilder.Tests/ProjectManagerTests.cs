using System.IO;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using WorldBuilder.Plugins;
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
        ProjectManager.AddExitingProject(folder);

        ProjectManager.FindProjects();

        Assert.Equal(folder, Assert.Single(ProjectManager.Projects).path);
    }
}
