// Stand-in for the Unity engine's Resources (host program, not rebuilt): the files of the Resources
// folder shipped beside the program; a path names a file without its extension, as in the engine.
// Images load as Texture2D, text files (the engine's TextAsset endings) as TextAsset.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_ImageEndings = { ".png", ".jpg", ".jpeg" };
        static readonly string[] s_TextEndings = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };

        /// <summary>The Resources folder beside the program.</summary>
        static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>The first file at the path (any extension) that loads as the type; null when none does.</summary>
        public static Object Load(string path, Type type)
        {
            string full = Path.Combine(Folder, path);
            string directory = Path.GetDirectoryName(full);
            if (!Directory.Exists(directory))
                return null;
            string fileName = Path.GetFileName(full);
            foreach (string file in Directory.GetFiles(directory).Where(f => Path.GetFileNameWithoutExtension(f) == fileName).OrderBy(f => f))
            {
                Object asset = LoadFile(file);
                if (asset != null && type.IsInstanceOfType(asset))
                    return asset;
            }
            return null;
        }

        static Object LoadFile(string file)
        {
            string ending = Path.GetExtension(file).ToLowerInvariant();
            if (s_TextEndings.Contains(ending))
                return new TextAsset(file);
            if (s_ImageEndings.Contains(ending))
            {
                var texture = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(file) };
                return texture.LoadImage(File.ReadAllBytes(file)) ? texture : null;
            }
            return null;
        }
    }
}
