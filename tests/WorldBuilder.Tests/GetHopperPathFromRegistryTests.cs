/*
 * Runs the built GetHopperPathFromRegistry.exe under mono with MONO_REGISTRY_PATH pointed at a
 * temp folder. That way a registry key laid out as folders and a values.xml decides what the tool
 * prints. The tests check three cases: a key's value is printed, a missing key prints an empty
 * line, and no argument prints a message.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class GetHopperPathFromRegistryTests
{
    // Mono keeps HKEY_CLASSES_ROOT in $MONO_REGISTRY_PATH/ClassesRoot, one folder a key,
    // with the key's values in values.xml (the format Mono's own Registry.SetValue writes).
    private static string Run(string registryFolder, params string[] args)
    {
        var start = new ProcessStartInfo("mono");
        // ArgumentList passes each argument on its own without manual quoting, so backslashed key
        // paths arrive unchanged.
        start.ArgumentList.Add(RepoPaths.Built("004_part", "net48", "GetHopperPathFromRegistry.exe"));
        foreach (string arg in args) start.ArgumentList.Add(arg);
        start.Environment["MONO_REGISTRY_PATH"] = registryFolder;
        var (exitCode, output) = RepoPaths.Run(start);
        // Every case here, including the missing key and the missing argument, is expected to exit
        // with code 0.
        Assert.Equal(0, exitCode);
        return output;
    }

    [Fact]
    public void PrintsDefaultValueOfKey()
    {
        string registry = RepoPaths.NewTempFolder();
        try
        {
            string expected = Path.Combine(registry, "tools", "app");
            string keyFolder = Path.Combine(registry, "ClassesRoot", "wbtest", "shell", "open", "command");
            Directory.CreateDirectory(keyFolder);
            File.WriteAllText(Path.Combine(keyFolder, "values.xml"),
                "<values>\n<value name=\"\"\ntype=\"string\">" + System.Security.SecurityElement.Escape(expected) + "</value>\n</values>\n");

            // The key path is given with backslashes and maps to the nested folders created under
            // ClassesRoot above.
            Assert.Equal(expected + "\n", Run(registry, @"wbtest\shell\open\command"));
        }
        finally { Directory.Delete(registry, true); }
    }

    [Fact]
    public void MissingKeyPrintsEmptyLineAndNoArgumentPrintsMessage()
    {
        string registry = RepoPaths.NewTempFolder();
        try
        {
            Assert.Equal("\n", Run(registry, @"wbtest-missing\shell\open\command"));
            Assert.Equal("No registry path provided.\n", Run(registry));
        }
        finally { Directory.Delete(registry, true); }
    }
}
