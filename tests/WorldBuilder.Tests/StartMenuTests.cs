using System.Diagnostics;
using Xunit;

public class StartMenuTests
{
    [Fact]
    public void StartShowsTheVersionLabelAndQuitEnds()
    {
        // Runs the built Player with a fresh data folder and feeds it "show", "quit", "show". It
        // expects exit code 0 and exactly one version label, so nothing is shown after quit.
        var start = new ProcessStartInfo("dotnet");
        start.ArgumentList.Add(RepoPaths.Built("Player", "net10.0", "Player.dll"));
        start.Environment["WORLDBUILDER_DATA"] = RepoPaths.NewTempFolder();

        var (exitCode, output) = RepoPaths.Run(start, "show\nquit\nshow\n");

        Assert.Equal(0, exitCode);
        Assert.Contains("Label #VersionLabel \"1.0.0\"", output);
        Assert.Equal(2, output.Split("VersionLabel").Length);
    }
}
