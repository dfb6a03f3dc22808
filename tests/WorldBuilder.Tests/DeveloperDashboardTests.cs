/*
 * Tests the developer dashboard in a scene of four objects, with the controller set up with the
 * plugin provider as at program start. Each test reads the dashboard's UIDocument root: the log
 * scroll view, the command field and its buttons, and the processes list. Key presses are followed
 * by two FrameLoop steps before the panel's display is checked.
 */
using System;
using System.IO;
using System.Linq;
using Daltavio.Processes;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;
using WorldBuilder.Plugins;
using WorldBuilder.UI;
using Xunit;

/// <summary>The developer dashboard as the scene joins it, set up by the program's start.</summary>
public sealed class DeveloperDashboardTests : IDisposable
{
    readonly TestScene m_Scene = new TestScene(
        ("ReferenceProvider", new[] { typeof(ReferenceProvider) }),
        ("PluginProvider", new[] { typeof(PluginProvider) }),
        ("ProcessManager", new[] { typeof(ProcessManager) }),
        ("DeveloperDashboard", new[] { typeof(UIDocument), typeof(UIDeveloperDashboardController) }));
    readonly VisualElement m_Root;

    public DeveloperDashboardTests()
    {
        m_Scene.Get<UIDeveloperDashboardController>().Setup(m_Scene.Get<PluginProvider>());
        m_Root = m_Scene.Get<UIDocument>().rootVisualElement;
    }

    public void Dispose() => m_Scene.Dispose();

    /// <summary>
    /// Text of the first label in each log entry, in display order.
    /// </summary>
    string[] Log() => m_Root.Q<ScrollView>("LogScrollView").Children().Select(entry => entry.Q<Label>().text).ToArray();

    /// <summary>
    /// Sets the command text, then clicks the execute button.
    /// </summary>
    void Run(string code)
    {
        m_Root.Q<TextField>("CommandTextField").value = code;
        m_Root.Q<Button>("CommandExecuteButton").SendEvent(new ClickEvent());
    }

    static void PressF12()
    {
        InputAction.PressKey("F12");
        FrameLoop.Step();
        FrameLoop.Step();
    }

    [Fact]
    public void F12TogglesThePanelWhoseLogShowsMessagesWarningsAndErrorsInColourUntilCleared()
    {
        // The panel starts hidden.
        Assert.Equal(DisplayStyle.None, m_Root.style.display.value);
        InputAction.PressKey("F12");
        // A message logged before the frames run does not show up in the exact log compared below.
        Debug.Log("while the panel changes");
        FrameLoop.Step();
        FrameLoop.Step();
        Assert.Equal(DisplayStyle.Flex, m_Root.style.display.value);

        Debug.Log("saved");
        Debug.LogWarning("slow");
        Debug.LogError("broken");
        // Messages appear as logged, while warnings and errors are wrapped in orange and red
        // colour tags.
        Assert.Equal(new[] { "saved", "<color=orange>slow</color>", "<color=red>broken</color>" }, Log());
        m_Root.Q<Button>("ClearButton").SendEvent(new ClickEvent());
        Assert.Empty(Log());
        Debug.Log("again");
        // The Clear command is recognised despite the surrounding space and newline, and leaves no
        // entry of its own.
        Run(" Clear\n");
        Assert.Empty(Log());

        PressF12();
        Assert.Equal(DisplayStyle.None, m_Root.style.display.value);
    }

    [Fact]
    public void TheConsoleListsTheCommandsRunsCodeLogsErrorsTakesSeveralLinesAndLoadsAScriptWithoutRunningIt()
    {
        Run("help");
        // The help output is a single entry listing the command names, each on its own line.
        Assert.Contains("\nAskForRemoveCommand", Log()[0]);
        Assert.Contains("\nExportCommand", Log()[0]);
        Run("1 + 2");
        Run("typeof(WorldBuilder.Publishing.PublishingHelper).Name");
        Run("undefinedName");
        // Skip(1) passes over the help entry: 1 + 2 evaluates to 3, and the typeof expression to
        // the class name.
        Assert.Equal(new[] { "3", "PublishingHelper" }, Log().Skip(1).Take(2));
        // An unknown name logs the compiler's error CS0103.
        Assert.Contains("CS0103", Log()[3]);

        TextField field = m_Root.Q<TextField>("CommandTextField");
        m_Root.Q<Toggle>("UseMultilineToggle").SendEvent(new ClickEvent());
        Assert.True(field.multiline);
        // With multiline on, the statement and the expression run together: 20 × 2 + 2 = 42.
        Run("var a = 20;\na * 2 + 2");
        Assert.Equal("42", Log().Last());

        string script = Path.Combine(m_Scene.DataFolder, "script.cs");
        File.WriteAllText(script, "Debug.Log(\"from the script\");");
        TextReader input = Console.In;
        // The load button reads the script path from standard input, so Console.In is swapped for
        // one holding the path and restored right after.
        Console.SetIn(new StringReader(script + "\n"));
        m_Root.Q<Button>("LoadScriptFileButton").SendEvent(new ClickEvent());
        Console.SetIn(input);
        // The script's text fills the field but is not run, since the last log entry is still 42.
        Assert.Equal(("Debug.Log(\"from the script\");", "42"), (field.value, Log().Last()));
    }

    /// <summary>
    /// Yields four times and reports step / 4 after each, so progress goes 0.25, 0.5, 0.75, 1.
    /// </summary>
    class Counting : Process
    {
        public Counting() : base("Open project") { }

        protected override System.Collections.IEnumerator ProcessFunc()
        {
            for (int step = 1; step <= 4; step++)
            {
                yield return null;
                ChangeProgress(step / 4f);
            }
        }
    }

    [Fact]
    public void AStartedProcessShowsItsNameAndProgressUntilItEnds()
    {
        ScrollView processes = m_Root.Q<ScrollView>("ProcessesScrollView");
        var process = new Counting();
        process.Start();
        FrameLoop.Step();
        FrameLoop.Step();

        VisualElement entry = processes.Children().Single();
        ProgressBar bar = entry.Q<ProgressBar>();
        // Two frames in, the progress lies between 0.25 and 0.75, and the entry's bar mirrors that
        // value.
        Assert.InRange(process.Progress, 0.25f, 0.75f);
        Assert.Equal(("Open project", process.Progress), (entry.Q<Label>().text, bar.value));
        TestScene.RunUntil(process.IsFinished);
        // Once the process finishes, its entry is removed.
        Assert.Empty(processes.Children());
    }
}
