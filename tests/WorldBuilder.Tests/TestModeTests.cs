/*
 * Runs the built Player as a child process and feeds it commands. Its data folder holds project
 * Demo with location Hall and, for the viewer tests, builder settings whose hopperPath points at
 * the built Hopper stub. The tests check the popup shown without a viewer, the exported VRML and
 * the HTTP server config. They also check that leaving, ending the viewer or quitting leaves no
 * Hopper or HttpServer process, found by scanning /proc. The last test checks that test mode can
 * still be left when the viewer path is not a program.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using WorldBuilder.Core;
using Xunit;

/// <summary>Test mode from the side bar's button, with the web server and viewer stand-ins.</summary>
public class TestModeTests
{
    /// <summary>A project "Demo" with the location "Hall"; with a tool path the viewer stand-in is set.</summary>
    static string Data(bool withViewer)
    {
        string data = PlayerRun.Data("Demo");
        // The location is created inside the project folder Demo under the data root returned
        // above.
        LocationCreator.CreateNewLocation(Path.Combine(data, "Demo"), "Hall");
        if (withViewer)
            File.WriteAllText(Path.Combine(data, "Persistent", "builderSettings.json"),
                "{\"hopperPath\":\"" + RepoPaths.Built(Path.Combine("stubs", "Hopper"), "net10.0", "Hopper.exe") + "\"}");
        return data;
    }

    /// <summary>
    /// Selects the project, opens it, waits six seconds and presses the side bar's test mode
    /// button.
    /// </summary>
    const string OpenAndEnter = "click Demo\nclick OpenProjectButton\nwait 6\nclick Enter Test Mode\n";

    /// <summary>The running processes whose command line names the program.</summary>
    static int[] Running(string program) => Directory.GetDirectories("/proc").Where(p =>
    {
        // A process can end between the directory listing and this read, and some entries cannot
        // be read, so both errors count as no match. Names such as "self" fail to parse and are
        // dropped as -1.
        try { return File.ReadAllText(Path.Combine(p, "cmdline")).Contains(program); }
        catch (IOException) { return false; }
        catch (UnauthorizedAccessException) { return false; }
    }).Select(p => int.TryParse(Path.GetFileName(p), out int pid) ? pid : -1).Where(pid => pid > 0).ToArray();

    /// <summary>
    /// A step whose lines equal this value is never written to the Player. Drive kills every
    /// running Hopper process instead.
    /// </summary>
    const string EndViewer = "<end the viewer>";

    /// <summary>Drives the Player line by line: each step's lines go in once the output holds its awaited text.</summary>
    static string Drive(string data, params (string Await, string Lines)[] steps)
    {
        // Standard error is captured too. Both streams append to one builder under a lock, because
        // their events arrive on other threads.
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(RepoPaths.Built("Player", "net10.0", "Player.dll"));
        start.Environment["WORLDBUILDER_DATA"] = data;
        using var player = Process.Start(start);
        var output = new StringBuilder();
        player.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        player.ErrorDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        player.BeginOutputReadLine();
        player.BeginErrorReadLine();
        foreach (var (awaited, lines) in steps)
        {
            // Polls every 100 ms for the awaited text and fails after 30 seconds, printing the
            // output so far. A null text sends the lines at once.
            for (var watch = Stopwatch.StartNew(); awaited != null && !output.ToString().Contains(awaited); Thread.Sleep(100))
                Assert.True(watch.Elapsed.TotalSeconds < 30, "waited for: " + awaited + "\n" + output);
            if (lines == EndViewer)
            {
                foreach (int pid in Running("Hopper.dll"))
                {
                    using var viewer = Process.GetProcessById(pid);
                    viewer.Kill();
                    // Waiting for each kill lets the next step see the viewer already gone.
                    viewer.WaitForExit();
                }
                continue;
            }
            player.StandardInput.Write(lines);
            player.StandardInput.Flush();
        }
        // Closing standard input ends the command stream, and the Player then has 30 seconds to
        // exit.
        player.StandardInput.Close();
        Assert.True(player.WaitForExit(30000));
        return output.ToString();
    }

    [Fact]
    public void WithoutAViewerTheButtonShowsThePopupWhoseSecondButtonOpensTheToolsPage()
    {
        // The test reads shown[1] as the screen after entering test mode and shown[2] as the
        // screen after "Go to Tools".
        string[] shown = PlayerRun.Run(Data(false), OpenAndEnter + "show\nclick Go to Tools\nshow\nquit\n");

        Assert.Contains("\"Viewer not found\"", shown[1]);
        Assert.DoesNotContain("\"Viewer not found\"", shown[2]);
        Assert.Contains("Change Path", shown[2]);
    }

    [Fact]
    public void TestModeServesTheExportToTheViewerRefusesCommandsAndEndsBothWhenLeft()
    {
        string data = Data(true);
        // The first step answers Yes and waits. The second waits until the Hopper stub reports
        // "200 OK", exits, shows and enters test mode again. The third exits again, shows and
        // quits.
        string output = Drive(data,
            (null, OpenAndEnter + "click Yes\nwait 3\n"),
            ("Hopper: 200 OK", "click ExitProjectButton\nclick Yes\nwait 1\nshow\nclick Enter Test Mode\nwait 1\n"),
            (null, "click ExitProjectButton\nclick Yes\nwait 1\nshow\nquit\n"));

        // The export for the test written into the project's Test folder must point its domain at
        // the local server.
        string vrml = File.ReadAllText(Path.Combine(data, "Demo", "Test", "Hall.vrml"));
        Assert.Contains("<Domain>http://localhost:8000/download/</Domain>", vrml);
        Assert.Contains("<Description>Test Domain</Description>", vrml);
        // The server's config sits next to the built Player and must serve the project's Test
        // folder on port 8000.
        string config = File.ReadAllText(Path.Combine(Path.GetDirectoryName(RepoPaths.Built("Player", "net10.0", "Player.dll")), "HttpServer", "config.json"));
        Assert.Contains("\"Prefixes\":[\"http://localhost:8000/\",\"http://127.0.0.1:8000/\"]", config);
        Assert.Contains(Path.Combine(data, "Demo", "Test"), config);
        Assert.Contains("<Name visibile=\"True\" color=\"#FFFFFF\">Demo - Hall</Name>", output);
        // Splitting on the panel's dump leaves index 1 as the first show and index 2 as the
        // second. Only the second must be the projects hub.
        string[] shown = output.Split("VisualElement #Panel");
        Assert.DoesNotContain("#ProjectsHUBScreen", shown[1]);
        Assert.Contains("#ProjectsHUBScreen", shown[2]);
        // After the Player exits, neither the viewer nor the server may still run.
        Assert.Empty(Running("Hopper.dll").Concat(Running("HttpServer.dll")));
    }

    [Fact]
    public void EndingTheViewerEndsTestModeAndTheServer()
    {
        string data = Data(true);
        // Once the viewer answers, it is killed instead of being left through the UI, and the
        // Player is then expected to end test mode itself.
        string output = Drive(data,
            (null, OpenAndEnter + "click Yes\nwait 3\n"),
            ("Hopper: 200 OK", EndViewer),
            (null, "wait 1\nclick ExitProjectButton\nclick Yes\nwait 1\nshow\nquit\n"));

        Assert.Contains("#ProjectsHUBScreen", output.Split("VisualElement #Panel")[1]);
        Assert.Empty(Running("Hopper.dll").Concat(Running("HttpServer.dll")));
    }

    [Fact]
    public void QuittingDuringTestModeEndsTheServerAndTheViewer()
    {
        // Quitting straight from test mode must end both child processes too.
        Drive(Data(true), (null, OpenAndEnter + "click Yes\nwait 3\n"), ("Hopper: 200 OK", "quit\n"));

        Assert.Empty(Running("Hopper.dll").Concat(Running("HttpServer.dll")));
    }

    [Fact]
    public void WhenTheViewerCannotStartTestModeCanStillBeLeft()
    {
        // A plain text file stands in as the viewer path, so starting the viewer fails while the
        // server can still start.
        string data = Data(false), notAProgram = Path.Combine(data, "viewer.txt");
        File.WriteAllText(notAProgram, "text");
        File.WriteAllText(Path.Combine(data, "Persistent", "builderSettings.json"), "{\"hopperPath\":\"" + notAProgram + "\"}");

        string[] shown = PlayerRun.Run(data, OpenAndEnter + "click Yes\nwait 3\nclick Enter Test Mode\nwait 1\nclick ExitProjectButton\nclick Yes\nwait 1\nshow\nquit\n");

        Assert.Contains("#ProjectsHUBScreen", shown[1]);
        Assert.Empty(Running("HttpServer.dll"));
    }
}
