using System.IO;
using Xunit;

/// <summary>The Player's lines that find an element by its icon, type, field value, a label of several words, or the n-th match.</summary>
public class PlayerLinesTests
{
    [Fact]
    public void SignalRowsAndTheExportNameAreReachedByTheirLines()
    {
        string data = PlayerRun.Data("World");

        string[] shown = PlayerRun.Run(data, "click OpenProjectButton\nwait 6\nclick LocationManagerMenuButton\n"
            + "type NewLocationNameTextField Hall\nclick CreateLocationButton\nwait 1\nclick SignalsManagerMenuButton\n"
            + "type TextField Door @2\nclick Create\ntype TextField Bell @3\nclick Create\ntype Door Gate\nshow\nclick DeleteAsset @1\nclick Yes\nshow\n"
            + "click WorldMenuMenuButton\nwait 1\nclick Export @3\ntype Export Name Tour\nclick PopupButton0\nclick Yes\nwait 3\nquit\n");

        Assert.Contains("TextField = Gate", shown[1]);
        Assert.Contains("[image DeleteAsset 32x32]", shown[1]);
        Assert.DoesNotContain("= Gate", shown[2]);
        Assert.Contains("TextField = Bell", shown[2]);
        Assert.True(File.Exists(Path.Combine(data, "World", "Exports", "Tour", "Hall.zip")));
    }
}
