using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

public class GetHopperPathFromRegistryTests
{
    // Mono keeps HKEY_CLASSES_ROOT in $MONO_REGISTRY_PATH/ClassesRoot, one folder a key,
    // with the key's values in values.xml (the format Mono's own Registry.SetValue writes).
    private static string Run(string registryFolder, params string[] args)
    {
        var root = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(root.FullName, "WorldBuilder.sln")))
            root = root.Parent ?? throw new InvalidOperationException("WorldBuilder.sln not found");
        string exe = new[] { "Debug", "Release" }
            .Select(c => Path.Combine(root.FullName, "004_part", "bin", c, "net48", "GetHopperPathFromRegistry.exe"))
            .Where(File.Exists).OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault()
            ?? throw new FileNotFoundException("Build 004_part/GetHopperPathFromRegistry.csproj first");

        var start = new ProcessStartInfo("mono") { RedirectStandardOutput = true, UseShellExecute = false };
        start.ArgumentList.Add(exe);
        foreach (string arg in args) start.ArgumentList.Add(arg);
        start.Environment["MONO_REGISTRY_PATH"] = registryFolder;
        using var process = Process.Start(start);
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.Equal(0, process.ExitCode);
        return output;
    }

    private static string NewRegistryFolder() =>
        Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "monoreg-" + Guid.NewGuid().ToString("N"))).FullName;

    [Fact]
    public void PrintsDefaultValueOfKey()
    {
        string registry = NewRegistryFolder();
        try
        {
            string expected = Path.Combine(registry, "tools", "app");
            string keyFolder = Path.Combine(registry, "ClassesRoot", "wbtest", "shell", "open", "command");
            Directory.CreateDirectory(keyFolder);
            File.WriteAllText(Path.Combine(keyFolder, "values.xml"),
                "<values>\n<value name=\"\"\ntype=\"string\">" + System.Security.SecurityElement.Escape(expected) + "</value>\n</values>\n");

            Assert.Equal(expected + "\n", Run(registry, @"wbtest\shell\open\command"));
        }
        finally { Directory.Delete(registry, true); }
    }

    [Fact]
    public void MissingKeyPrintsEmptyLineAndNoArgumentPrintsMessage()
    {
        string registry = NewRegistryFolder();
        try
        {
            Assert.Equal("\n", Run(registry, @"wbtest-missing\shell\open\command"));
            Assert.Equal("No registry path provided.\n", Run(registry));
        }
        finally { Directory.Delete(registry, true); }
    }
}
