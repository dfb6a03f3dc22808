/*
 * Holds every value as a string in one dictionary: typed reads parse it and typed writes format
 * it, ints in the invariant culture so the file reads the same under any locale. Until Load sets
 * the path, writes stay in memory; after that each saving write rewrites the whole file.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace WorldBuilder.Settings
{
    /// <summary>
    /// Keeps its values in a JSON file of key/value pairs; a missing file is an empty store that
    /// is written on the first save.
    /// </summary>
    public class SettingsSystem : ISettingsSystem
    {
        #region Fields
        private Dictionary<string, string> m_Values = new Dictionary<string, string>();
        private string m_Path;
        #endregion

        #region Methods - Public
        public void Load(string jsonPath)
        {
            m_Path = jsonPath;
            // A file holding only JSON null deserializes to null, so ?? falls back to an empty
            // store.
            m_Values = File.Exists(jsonPath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(jsonPath)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        public string ReadString(string key, string defaultValue = "")
        {
            return m_Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public bool ReadBool(string key, bool defaultValue)
        {
            // bool.TryParse ignores case, so "true" and the "True" that WriteBool stores both read
            // back, while "yes" returns the default.
            return m_Values.TryGetValue(key, out string value) && bool.TryParse(value, out bool result) ? result : defaultValue;
        }

        public int ReadInt(string key, int defaultValue)
        {
            // NumberStyles.Integer allows no thousands separator: "42" reads as 42, while "1,000"
            // or a value past int.MaxValue returns the default.
            return m_Values.TryGetValue(key, out string value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : defaultValue;
        }

        public void WriteString(string key, string value, bool save)
        {
            Write(key, value, save);
        }

        public void WriteBool(string key, bool value, bool save)
        {
            Write(key, value.ToString(), save);
        }

        public void WriteInt(string key, int value, bool save)
        {
            Write(key, value.ToString(CultureInfo.InvariantCulture), save);
        }
        #endregion

        #region Methods - Private
        private void Write(string key, string value, bool save)
        {
            m_Values[key] = value;
            if (save && m_Path != null)
            {
                // Values written with save false are persisted too, by the next saving write.
                File.WriteAllText(m_Path, JsonConvert.SerializeObject(m_Values, Formatting.Indented));
            }
        }
        #endregion
    }
}
