using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Finds the checkout and the programs its build made, and runs them.</summary>
static class RepoPaths
{
    public static readonly string Root = FindRoot();

    static string FindRoot()
    {
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(root.FullName, "WorldBuilder.sln")))
            root = root.Parent ?? throw new InvalidOperationException("WorldBuilder.sln not found");
        return root.FullName;
    }

    /// <summary>The newest build output of a project's file, Debug or Release.</summary>
    public static string Built(string projectFolder, string framework, string file) =>
        new[] { "Debug", "Release" }
            .Select(c => Path.Combine(Root, projectFolder, "bin", c, framework, file))
            .Where(File.Exists).OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault()
        ?? throw new FileNotFoundException("Build " + projectFolder + " first");

    /// <summary>Runs a program to its end with the given standard input; returns its exit code and output.</summary>
    public static (int ExitCode, string Output) Run(ProcessStartInfo start, string input = "")
    {
        start.RedirectStandardOutput = true;
        start.RedirectStandardInput = true;
        start.UseShellExecute = false;
        using var process = Process.Start(start);
        process.StandardInput.Write(input);
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, output);
    }

    public static string NewTempFolder() =>
        Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wbtest-" + Guid.NewGuid().ToString("N"))).FullName;
}
