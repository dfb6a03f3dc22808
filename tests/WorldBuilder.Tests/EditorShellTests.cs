/*
 * Tests the editor shell in two ways: by scripted player runs whose text commands click, type,
 * wait and show, and by driving CommandSystem directly in a small TestScene. PlayerRun.Data
 * prepares a data folder, optionally with a named project, and Run returns the text of each show.
 * The first show is read at index 1. Runs that reuse one data folder check what persists across a
 * restart.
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

public class EditorShellTests
{
    /// <summary>
    /// Opens the prepared project and waits 6 before the next command.
    /// </summary>
    const string OpenProject = "click OpenProjectButton\nwait 6\n";

    [Fact]
    public void EachSideBarEntryOpensItsPage()
    {
        string[] items = { "Settings", "WorldMenu", "LocationManager", "AssetManager", "LocationView", "SignalsManager", "Logic" };

        // One show per page, so shown[i + 1] belongs to items[i].
        string[] shown = PlayerRun.Run(PlayerRun.Data("World"), OpenProject + string.Concat(items.Select(i => $"click {i}MenuButton\nshow\n")) + "quit\n");

        for (int i = 0; i < items.Length; i++)
        {
            Assert.Contains($"Button #{items[i]}MenuButton .sidebar-menu-button .sidebar-menu-button--selected", shown[i + 1]);
            // Exactly one selected button: splitting on the selected class leaves a single piece
            // after the first.
            Assert.Single(shown[i + 1].Split("sidebar-menu-button--selected").Skip(1));
            Assert.Contains($"#{items[i]}Page", shown[i + 1]);
        }
    }

    [Fact]
    public void TheToolPathSetInSettingsIsKeptAcrossARestart()
    {
        string data = PlayerRun.Data();
        // The bare line after Change Path supplies the new path; the second run shows it, and the
        // settings file stores it as hopperPath.
        PlayerRun.Run(data, "click SettingsMenuButton\nclick Tools\nclick Change Path\n/opt/viewer/run\nquit\n");

        string[] shown = PlayerRun.Run(data, "click SettingsMenuButton\nclick Tools\nshow\nquit\n");

        Assert.Contains("TextField = /opt/viewer/run", shown[1]);
        Assert.Contains("\"hopperPath\": \"/opt/viewer/run\"", File.ReadAllText(Path.Combine(data, "Persistent", "builderSettings.json")));
    }

    [Fact]
    public void AThemeIsAppliedOnlyAfterYesAndKeptAcrossARestartUntilSwitchedOff()
    {
        string data = PlayerRun.Data();
        // Each show starts with the root's background and text colours, so StartsWith tells which
        // theme is active.
        const string Dark = " [background RGBA(0.125, 0.125, 0.125, 1.000)] [color RGBA(0.878, 0.878, 0.878, 1.000)]\n";
        const string Light = " [background RGBA(0.941, 0.941, 0.941, 1.000)] [color RGBA(0.125, 0.125, 0.125, 1.000)]\n";

        // Choosing Light after Dark asks for confirmation: No keeps Dark, Yes applies Light.
        string[] shown = PlayerRun.Run(data, "click SettingsMenuButton\nclick Use a custom theme\nclick Dark\nclick Light\nshow\nclick No\nshow\nclick Dark\nclick Light\nclick Yes\nshow\nquit\n");
        string[] restarted = PlayerRun.Run(data, "show\nclick SettingsMenuButton\nclick Use a custom theme\nshow\nquit\n");

        Assert.Contains("Label #PopupMessage \"Change the theme from \"Dark\" to \"Light\"?\"", shown[1]);
        Assert.StartsWith(Dark, shown[1]);
        // After No, the dropdown returns to Dark.
        Assert.Contains("DropdownField = Dark", shown[2]);
        Assert.StartsWith(Dark, shown[2]);
        Assert.StartsWith(Light, shown[3]);
        Assert.StartsWith(Light, restarted[1]);
        // Once the custom theme is switched off in the restarted run, there is no colour prefix,
        // so the show starts with a newline.
        Assert.StartsWith("\n", restarted[2]);
    }

    [Fact]
    public void TheLocationsPageCreatesLoadsRenamesAndDeletesLocations()
    {
        string data = PlayerRun.Data("World");

        // The steps: create Hall, Yard, then Hall again; rename Yard to Hall; rename Yard to
        // Garden; delete Hall; load Garden.
        string[] shown = PlayerRun.Run(data, OpenProject + "click LocationManagerMenuButton\n"
            + "type NewLocationNameTextField Hall\nclick CreateLocationButton\ntype NewLocationNameTextField Yard\nclick CreateLocationButton\n"
            + "type NewLocationNameTextField Hall\nclick CreateLocationButton\nshow\nclick OK\n"
            + "type YardNameTextField Hall\nclick YardRenameButton\nshow\nclick OK\n"
            + "type YardNameTextField Garden\nclick YardRenameButton\nclick HallDeleteButton\nclick Yes\nclick GardenLoadButton\nwait 1\nshow\nquit\n");

        Assert.Contains("Label #PopupMessage \"A location with the name \"Hall\" exists already.\"", shown[1]);
        Assert.Contains("Label #PopupMessage \"The location \"Yard\" can't be renamed to \"Hall\".\"", shown[2]);
        Assert.Contains("VisualElement #GardenEntry .location-manager-entry--loaded", shown[3]);
        Assert.DoesNotContain("#HallEntry", shown[3]);
        // Only Garden.zip is left in the project folder: the renamed location's archive carries
        // its new name, and Hall's is gone.
        Assert.Equal(new[] { "Garden.zip" }, Directory.GetFiles(Path.Combine(data, "World"), "*.zip").Select(Path.GetFileName));
    }

    [Fact]
    public void ACreatedLocationIsMarkedLoadedOnceItsLoadHasFinished()
    {
        string[] shown = PlayerRun.Run(PlayerRun.Data("World"), OpenProject + "click LocationManagerMenuButton\n"
            + "type NewLocationNameTextField Forest\nclick CreateLocationButton\nwait 1\ntype NewLocationNameTextField Lake\nclick CreateLocationButton\nwait 1\nshow\nquit\n");

        Assert.Contains("VisualElement #LakeEntry .location-manager-entry--loaded", shown[1]);
        // Forest's entry line ends right after its id, with no loaded class; only Lake, created
        // last, is marked loaded.
        Assert.Contains("VisualElement #ForestEntry\n", shown[1]);
    }

    [Fact]
    public void ExitingTheProjectReturnsToTheHubWhereCommandsAreDropped()
    {
        string[] shown = PlayerRun.Run(PlayerRun.Data("World"), OpenProject
            + "click Enter Test Mode\nshow\nclick OK\nclick ExitProjectButton\nclick Yes\nclick Enter Test Mode\nshow\nquit\n");

        Assert.Contains("Label #PopupTitle .label-header1 \"Viewer not found\"", shown[1]);
        Assert.DoesNotContain("#StartUI", shown[1]);
        Assert.Contains("#StartUI", shown[2]);
        Assert.DoesNotContain("#PopupLayer", shown[2]);
    }

    /// <summary>
    /// Records each call in a static log shared by both command classes and returns Works as the
    /// result.
    /// </summary>
    class Step : UndoableCommand
    {
        public static readonly List<string> Log = new List<string>();
        public string Name;
        public bool Works = true;
        public override bool Do(IReferenceProvider referenceProvider) { Log.Add("do " + Name); return Works; }
        public override bool Undo(IReferenceProvider referenceProvider) { Log.Add("undo " + Name); return Works; }
    }

    /// <summary>
    /// Merges any later Move into itself by adding its distance, so the pair is undone as one.
    /// </summary>
    class Move : AggregateCommand
    {
        public int Distance;
        public override bool Do(IReferenceProvider referenceProvider) { Step.Log.Add("move " + Distance); return true; }
        public override bool Undo(IReferenceProvider referenceProvider) { Step.Log.Add("back " + Distance); return true; }
        public override bool TryCombine(IReferenceProvider referenceProvider, AggregateCommand other) { Distance += ((Move)other).Distance; return true; }
    }

    [Fact]
    public void TheCommandSystemKeepsUndoAndRedoStacks()
    {
        using var scene = new TestScene(
            ("Commands", new[] { typeof(CommandSystem), typeof(TestModeManager), typeof(ReferenceProvider) }),
            ("Popups", new[] { typeof(UIDocument), typeof(PopupSystem) }));
        var commands = scene.Get<CommandSystem>();
        var log = Step.Log;
        log.Clear();
        // With no current project, Execute does nothing, not even Do.
        ProjectManager.SetCurrentProject(null);
        new Step { Name = "dropped" }.Execute();
        Assert.Empty(log);

        ProjectManager.SetCurrentProject(new Project(scene.DataFolder, new SettingsSystem(), new BuilderProjectSettings()));
        new Step { Name = "a" }.Execute();
        new Step { Name = "b" }.Execute();
        CommandSystem.Undo();
        CommandSystem.Redo();
        CommandSystem.Undo();
        new Step { Name = "c" }.Execute();
        // Executing c after an undo clears the redo stack.
        Assert.False(commands.CanRedo);
        new Step { Name = "failed", Works = false }.Execute();
        // A failed Do shows a popup naming the command type and is not kept for undo: undo goes
        // from back 4 straight to undo c.
        Assert.Equal("Failed to execute command: Step", scene.Get<UIDocument>().rootVisualElement.Q<Label>("PopupMessage").text);

        new Move { Distance = 1 }.Execute();
        // The second move merges into the first: no move 2 is logged, and undoing gives back 3.
        new Move { Distance = 2 }.Execute();
        CommandSystem.Undo();
        new Move { Distance = 4 }.Execute();
        var d = new Step { Name = "d" };
        d.Execute();
        d.Works = false;
        // An undo whose Undo returns false leaves d on the stack, so the next undo tries d again.
        CommandSystem.Undo();
        d.Works = true;
        CommandSystem.Undo();
        // move 8 follows an undo and is not merged with move 4, as back 8 and back 4 show.
        new Move { Distance = 8 }.Execute();
        // Four commands remain, a, c, move 4 and move 8, so the fifth undo finds the stack empty
        // and logs nothing.
        for (int i = 0; i < 5; i++)
            CommandSystem.Undo();
        Assert.False(commands.CanUndo);
        ProjectManager.SetCurrentProject(null);

        Assert.Equal(new[] { "do a", "do b", "undo b", "do b", "undo b", "do c", "do failed", "move 1", "back 3", "move 4",
            "do d", "undo d", "undo d", "move 8", "back 8", "back 4", "undo c", "undo a" }, log);
    }
}
