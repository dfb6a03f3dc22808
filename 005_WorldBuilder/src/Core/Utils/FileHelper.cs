using System.IO;
using Newtonsoft.Json;

namespace WorldBuilder.Core.Utils
{
    public static class FileHelper
    {
        /// <summary>
        /// Copies the folder's files and subfolders into the target folder, which may already exist.
        /// </summary>
        public static void CopyDirectory(string sourceDirectory, string targetDirectory)
        {
            Directory.CreateDirectory(targetDirectory);
            foreach (string file in Directory.GetFiles(sourceDirectory))
            {
                File.Copy(file, Path.Combine(targetDirectory, Path.GetFileName(file)), true);
            }
            foreach (string directory in Directory.GetDirectories(sourceDirectory))
            {
                CopyDirectory(directory, Path.Combine(targetDirectory, Path.GetFileName(directory)));
            }
        }

        /// <summary>
        /// Reads a JSON file written with Newtonsoft; false when the file is missing or not valid.
        /// </summary>
        public static bool TryLoadJson<T>(string path, ref T value)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                T result = JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
                if (result == null)
                {
                    return false;
                }
                value = result;
                return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }
    }
}
