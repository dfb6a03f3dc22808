using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using WorldBuilder.Core;
using Xunit;

/// <summary>Runs the Player on a data folder made for the test, with typed input lines.</summary>
static class PlayerRun
{
    /// <summary>A data folder whose projects.json lists the named project folders (made in it), in that order.</summary>
    public static string Data(params string[] projects)
    {
        string data = RepoPaths.NewTempFolder();
        var list = new ProjectList();
        list.projects.AddRange(projects.Select((name, i) => new ProjectData
        {
            name = name,
            path = Directory.CreateDirectory(Path.Combine(data, name)).FullName,
            lastChangeDate = "2025-01-0" + (9 - i)
        }));
        File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(data, "Persistent")).FullName, "projects.json"), JsonUtility.ToJson(list));
        return data;
    }

    public static ProjectList Projects(string data) =>
        JsonUtility.FromJson<ProjectList>(File.ReadAllText(Path.Combine(data, "Persistent", "projects.json")));

    /// <summary>The Player's output, errors included, cut at each shown UI: [0] comes before the first show.</summary>
    public static string[] Run(string data, string input)
    {
        var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add(RepoPaths.Built("Player", "net10.0", "Player.dll"));
        start.Environment["WORLDBUILDER_DATA"] = data;
        using var process = Process.Start(start);
        var errors = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(input);
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd() + errors.Result;
        process.WaitForExit();
        Assert.Equal(0, process.ExitCode);
        return output.Split("VisualElement #Panel");
    }
}
