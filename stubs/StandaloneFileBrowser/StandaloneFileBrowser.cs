// Stand-in for the native file dialogs (StandaloneFileBrowser): prints the dialog's title and reads
// the chosen path as the next line of standard input; an empty line cancels.
using System;

namespace SFB
{
    /// <summary>A named group of file endings a file dialog offers.</summary>
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public static class StandaloneFileBrowser
    {
        public static void OpenFolderPanelAsync(string title, string directory, bool multiselect, Action<string[]> cb) =>
            cb(Ask(title, directory));

        public static void OpenFilePanelAsync(string title, string directory, string extension, bool multiselect, Action<string[]> cb) =>
            cb(Ask(title + " (*." + extension + ")", directory));

        public static void OpenFilePanelAsync(string title, string directory, ExtensionFilter[] extensions, bool multiselect, Action<string[]> cb) =>
            cb(Ask(title + " (" + string.Join("; ", Array.ConvertAll(extensions, e => e.Name + ": *." + string.Join(" *.", e.Extensions))) + ")", directory));

        static string[] Ask(string title, string directory)
        {
            Console.WriteLine($"[dialog] {title} (from {directory}): type a path, or an empty line to cancel");
            string path = Console.ReadLine()?.Trim();
            return string.IsNullOrEmpty(path) ? new string[0] : new[] { path };
        }
    }
}
