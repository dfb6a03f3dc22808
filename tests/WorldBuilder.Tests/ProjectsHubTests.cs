/*
 * Drives the projects hub, mostly through the Player process fed typed lines, and checks the
 * printed UI tree and the files under the data folder. PlayerRun.Data lays out projects.json and
 * the project folders first. Each show in the input starts a new section, so shown[1] is the UI at
 * the first show. Two tests run in-process on a TestScene instead, feeding the folder prompt
 * through Console.SetIn and stepping FrameLoop frames. In those tests, Named and Click find and
 * press elements by name in the panel.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UIElements;
using WorldBuilder.Core;
using Xunit;

public class ProjectsHubTests
{
    [Fact]
    public void TheHubListsTheProjectsAndShowsTheSelectedOne()
    {
        string data = PlayerRun.Data("Beta", "Alpha");
        File.WriteAllText(Path.Combine(data, "Alpha", "description.txt"), "Alpha text");
        // Alpha gets a description and a thumbnail copied from the Empty template's banner, while
        // Beta gets neither, so the two selections show different detail panes.
        File.Copy(Path.Combine(RepoPaths.Root, "005_WorldBuilder/StreamingAssets/ProjectTemplates/Empty/banner.png"), Path.Combine(data, "Alpha", "thumbnail.png"));

        string[] shown = PlayerRun.Run(data, "show\nclick Alpha\nshow\nquit\n");

        // Beta, first in projects.json, is selected at start, and Alpha follows it in the list.
        Assert.Matches("selected \"Beta\"\\s+Button .selection-list-entry \"Alpha\"", shown[1]);
        Assert.Contains("Label #DescriptionLabel \"No description file found!\"", shown[1]);
        Assert.Contains("Label #VersionLabel \"1.0.0\"", shown[1]);
        // [image 4x2] is the size the printed tree gives the copied banner, showing that the
        // thumbnail file was picked up.
        Assert.Contains("#SelectedProjectThumbnail [image 4x2]", shown[2]);
        // The date shown is the last-change date that PlayerRun.Data gave Alpha as the second
        // entry.
        Assert.Contains("Label #ProjectTitleLabel \"Alpha\"\n      Label #LastOpenedDateLabel \"2025-01-08\"\n      Label #DescriptionLabel \"Alpha text\"", shown[2]);
    }

    [Fact]
    public void AnAddedProjectIsListedFirstAndTheSameFolderAgainIsRefused()
    {
        string data = PlayerRun.Data("Beta");
        string folder = Directory.CreateDirectory(Path.Combine(data, "Gamma")).FullName;

        // After click LoadButton, the next input line is read as the folder to add; the same
        // folder is given twice.
        string[] shown = PlayerRun.Run(data, $"click LoadButton\n{folder}\nshow\nclick LoadButton\n{folder}\nshow\nquit\n");

        Assert.Matches("selected \"Gamma\"\\s+Button .selection-list-entry \"Beta\"", shown[1]);
        Assert.Contains($"Label #PopupMessage \"The project at the path \"{folder}\" is already in the proojects list.\"", shown[2]);
        // The refused second add leaves projects.json with Gamma once, ahead of Beta.
        Assert.Equal(new[] { "Gamma", "Beta" }, PlayerRun.Projects(data).projects.Select(p => p.name));
    }

    [Fact]
    public void AProjectCreatedFromTheEmptyTemplateIsListed()
    {
        string data = PlayerRun.Data();

        // The Empty template is already selected when the create screen shows, so Create needs
        // only a name.
        string[] shown = PlayerRun.Run(data, "click CreateProjectButton\nwait 2\nshow\ntype NewProjectNameTextField Delta\nclick CreateButton\nshow\nquit\n");

        Assert.Contains("selected \"Empty\"", shown[1]);
        Assert.Contains("Label #TemplateDescriptionLabel \"An empty project to start from.", shown[1]);
        // The new project is written under Persistent/Projects rather than next to the listed
        // folders, with settings and thumbnail copied in.
        string project = Path.Combine(data, "Persistent", "Projects", "Delta");
        Assert.True(File.Exists(Path.Combine(project, "projectSettings.json")) && File.Exists(Path.Combine(project, "thumbnail.png")));
        Assert.DoesNotContain("#CreateProjectScreen", shown[2]);
        Assert.Contains("Label #ProjectTitleLabel \"Delta\"", shown[2]);
        Assert.Contains("Label #DescriptionLabel \"An empty project to start from.", shown[2]);
    }

    [Fact]
    public void EditingRenamesTheProjectFolderAndWritesTheDescription()
    {
        string data = PlayerRun.Data("Gamma");

        // Save renames the folder, writes description.txt in the renamed folder, and stores the
        // new name in projects.json.
        string[] shown = PlayerRun.Run(data, "click EditDescriptionButton\ntype ProjectNameTextField Gamma2\ntype ProjectDescriptionTextField New text\nclick Save\nshow\nquit\n");

        Assert.False(Directory.Exists(Path.Combine(data, "Gamma")));
        Assert.Equal("New text", File.ReadAllText(Path.Combine(data, "Gamma2", "description.txt")));
        Assert.Contains("Label #ProjectTitleLabel \"Gamma2\"", shown[1]);
        Assert.Contains("Label #DescriptionLabel \"New text\"", shown[1]);
        Assert.Equal("Gamma2", PlayerRun.Projects(data).projects.Single().name);
    }

    [Fact]
    public void DeletingAfterYesRemovesTheFolderAndTheEntry()
    {
        string data = PlayerRun.Data("Beta", "Alpha");

        // The hub starts on Beta, so Delete followed by Yes removes it and the selection falls to
        // Alpha.
        string[] shown = PlayerRun.Run(data, "click DeleteProjectButton\nclick Yes\nshow\nquit\n");

        Assert.False(Directory.Exists(Path.Combine(data, "Beta")));
        Assert.Equal("Alpha", PlayerRun.Projects(data).projects.Single().name);
        Assert.Contains("Label #ProjectTitleLabel \"Alpha\"", shown[1]);
    }

    [Fact]
    public void OpenInFileBrowserHandsTheFolderToProcessStart()
    {
        string data = PlayerRun.Data("Beta");

        string output = string.Concat(PlayerRun.Run(data, "click OpenInFileBrowserButton\nquit\n"));

        // Without a desktop's opener, Process.Start tries to run the folder itself.
        Assert.Contains($"An error occurred trying to start process '{Path.Combine(data, "Beta")}'", output);
    }

    [Fact]
    public void OpeningAProjectStepsThroughTheLoadingLabelsToTheLastOpenLocation()
    {
        string data = PlayerRun.Data("World");
        string path = Path.Combine(data, "World");
        // Two locations exist and the settings file names Yard as the last open one, so the loaded
        // entry must be Yard rather than whichever comes first.
        LocationCreator.CreateNewLocation(path, "Hall");
        LocationCreator.CreateNewLocation(path, "Yard");
        File.WriteAllText(Path.Combine(path, "builderProjectSettings.json"), "{\"LastOpenLocation\":\"Yard\"}");

        // The show right after the click catches the first loading label, the one after wait 1
        // catches the next step, and wait 5 lets loading finish before the location manager opens.
        string[] shown = PlayerRun.Run(data, "click OpenProjectButton\nshow\nwait 1\nshow\nwait 5\nclick LocationManagerMenuButton\nshow\nquit\n");

        Assert.Contains($"Label #LoadingLabel \"Check if project path exists:\n{path}\"", shown[1]);
        Assert.Contains("Label #LoadingLabel \"Try to load project settings file at path:", shown[2]);
        Assert.DoesNotContain("#StartUI", shown[3]);
        Assert.DoesNotContain("#LoadingScreen", shown[3]);
        Assert.Contains("VisualElement #YardEntry .location-manager-entry--loaded", shown[3]);
        // The newline right after #HallEntry shows that Hall carries no extra class, so it is not
        // marked loaded.
        Assert.Contains("VisualElement #HallEntry\n", shown[3]);
    }

    [Fact]
    public void OpeningAProjectWhoseFolderIsGoneShowsItsMessageAndReturnsToTheHub()
    {
        using var scene = new TestScene();
        string folder = Directory.CreateDirectory(Path.Combine(scene.DataFolder, "Gone")).FullName;
        // The LoadButton prompt reads its folder from Console, so the path is fed in before the
        // click, and the folder is removed only after it is listed.
        Console.SetIn(new StringReader(folder + "\n"));
        Click("LoadButton");
        Directory.Delete(folder);

        Click("OpenProjectButton");
        // After two frames the failure message is up and the hub is still hidden; one more frame
        // closes the loading screen and brings the hub back.
        FrameLoop.Run(2);
        Assert.Equal("Project path does not exist:\n" + folder, ((Label)Named("LoadingLabel")).text);
        Assert.Equal(DisplayStyle.None, Named("StartUI").style.display.value);
        FrameLoop.Run(1);
        Assert.Equal(DisplayStyle.None, Named("LoadingScreen").style.display.value);
        Assert.Equal(DisplayStyle.Flex, Named("StartUI").style.display.value);
    }

    [Fact]
    public void OpeningAProjectWhoseWorldFailsToLoadEndsOnItsMessage()
    {
        using var scene = new TestScene();
        string folder = Directory.CreateDirectory(Path.Combine(scene.DataFolder, "Broken")).FullName;
        // A Hall.zip holding plain text lets the earlier loading steps pass and makes only the
        // world load fail.
        File.WriteAllText(Path.Combine(folder, "Hall.zip"), "not a zip");
        Console.SetIn(new StringReader(folder + "\n"));
        Click("LoadButton");

        Click("OpenProjectButton");
        FrameLoop.Run(8);

        Assert.Equal("Failed to load world:\n" + Path.Combine(folder, "Hall.zip"), ((Label)Named("LoadingLabel")).text);
        Assert.Equal(DisplayStyle.Flex, Named("StartUI").style.display.value);
    }

    [Fact]
    public void TheProfileMenuOpensTheHomepageLogsOutAndBackInAndQuits()
    {
        string[] shown = PlayerRun.Run(PlayerRun.Data("Beta"), "click ProfileButton\nclick Daltavio Home\nclick ProfileButton\nclick Logout\nwait 2\nshow\nwait 7\nshow\nclick ProfileButton\nclick Quit\nshow\n");

        // The homepage link is printed as an [OpenURL] line before any show, so it lands in
        // shown[0].
        Assert.Contains("[OpenURL] https://example.org/", shown[0]);
        Assert.DoesNotContain("#StartUI", shown[1]);
        Assert.Contains("#StartUI", shown[2]);
        // Three sections mean the show after Quit never printed, so Quit ended the Player before
        // that line was read.
        Assert.Equal(3, shown.Length);
    }

    /// <summary>
    /// First throws if no element has the name, so a missing element fails the test at once.
    /// </summary>
    static VisualElement Named(string name) => UiScene.Descendants(UIDocument.PanelRoot).First(e => e.name == name);

    static void Click(string name) => UiScene.Click(Named(name));
}
