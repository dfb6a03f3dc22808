// Stand-in for the Unity engine's UI Toolkit style sheets and theme style sheets (host program, not
// rebuilt): class and :root rules read from a USS or TSS file; the layout uses their position and size
// properties, the resolved style their colours.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.UIElements
{
    public class StyleSheet : ScriptableObject
    {
        internal readonly List<(string[] Classes, Dictionary<string, string> Properties)> m_Rules =
            new List<(string[] Classes, Dictionary<string, string> Properties)>();

        /// <summary>Reads the rules ".a, :root { property: value; }" of a USS file; other selectors are skipped.</summary>
        public static StyleSheet Load(string path)
        {
            var sheet = new StyleSheet();
            string text = File.ReadAllText(path);
            foreach (string block in text.Split('}', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = block.Split('{');
                if (parts.Length != 2)
                    continue;
                string[] classes = parts[0].Split(',').Select(s => s.Trim()).Where(s => s.StartsWith(".") || s == ":root").Select(s => s.TrimStart('.')).ToArray();
                var properties = parts[1].Split(';').Select(p => p.Split(':')).Where(p => p.Length == 2)
                    .ToDictionary(p => p[0].Trim(), p => p[1].Trim());
                sheet.m_Rules.Add((classes, properties));
            }
            return sheet;
        }
    }

    /// <summary>A panel's theme: the rules of a TSS file, read before the views' own style sheets.</summary>
    public class ThemeStyleSheet : StyleSheet
    {
        public static new ThemeStyleSheet Load(string path)
        {
            var theme = new ThemeStyleSheet();
            theme.m_Rules.AddRange(StyleSheet.Load(path).m_Rules);
            return theme;
        }
    }
}
