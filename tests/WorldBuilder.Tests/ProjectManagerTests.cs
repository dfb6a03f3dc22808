using System;
using System.IO;
using System.Linq;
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
    public void AddCreateRenameAndDeleteProjects()
    {
        using var scene = LoadScene();
        ProjectManager.FindProjects();
        ProjectTemplateManager.FindTemplates(scene.Get<PluginProvider>());
        TestScene.RunUntil(() => ProjectTemplateManager.IsInitialized);
        ProjectTemplate empty = ProjectTemplateManager.Templates.Single(t => t.Name == "Empty");

        ProjectData created = ProjectManager.CreateProject("First", ProjectManager.DefaultProjectsFolder, empty);
        Assert.True(File.Exists(Path.Combine(created.path, "thumbnail.png")));
        Assert.True(File.Exists(Path.Combine(created.path, "projectSettings.json")));
        Assert.Equal(empty.Description, File.ReadAllText(Path.Combine(created.path, "description.txt")));

        string existing = Directory.CreateDirectory(Path.Combine(scene.DataFolder, "Existing")).FullName;
        ProjectManager.AddExitingProject(existing);
        Assert.Equal(new[] { "Existing", "First" }, ProjectManager.Projects.Select(p => p.name));

        ProjectManager.AddExitingProject(existing);
        Assert.Equal(2, ProjectManager.Projects.Count);
        Assert.Equal("Add project", scene.Get<UIDocument>().rootVisualElement.Q<Label>("PopupTitle").text);

        ProjectData renamed = ProjectManager.RenameProject(created, "Second");
        Assert.False(Directory.Exists(created.path));
        Assert.True(Directory.Exists(renamed.path));
        Assert.Equal(new[] { "Existing", "Second" }, ProjectManager.Projects.Select(p => p.name));

        ProjectManager.DeleteProject(renamed);
        Assert.False(Directory.Exists(renamed.path));

        Directory.Delete(existing);
        ProjectManager.FindProjects();
        Assert.Empty(ProjectManager.Projects);
    }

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
