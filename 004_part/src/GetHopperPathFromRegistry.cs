using System;
using Microsoft.Win32;

class GetHopperPathFromRegistry
{
    static void Main(string[] args)
    {
        // Check if we have at least one argument
        if (args.Length == 0)
        {
            // Goes to standard output with exit code zero.
            Console.WriteLine("No registry path provided.");
            return;
        }

        // Get the registry path and value name
        string registryPath = args[0];
        string valueName = null;

        // Print the path
        Console.WriteLine(GetHopperPath(registryPath, valueName));
    }

    private static string GetHopperPath(string registryPath, string valueName)
    {
        // Path is relative to HKEY_CLASSES_ROOT and opened read-only; a missing key yields null
        // rather than throwing.
        using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(registryPath))
        {
            if (key != null)
            {
                // If value name is null or empty, GetValue returns the unnamed (Default) value.
                return key.GetValue(valueName) as string;
            }
        }
        // Null here makes Main print an empty line, so the calling script gets blank output.
        return null;
    }
}
