/*
 * Reads return the given default when a value is absent, and each write takes a flag saying
 * whether to save.
 */
namespace WorldBuilder.Settings
{
    /// <summary>
    /// A persistent key/value store.
    /// </summary>
    public interface ISettingsSystem
    {
        string ReadString(string key, string defaultValue = "");
        bool ReadBool(string key, bool defaultValue);
        int ReadInt(string key, int defaultValue);
        void WriteString(string key, string value, bool save);
        void WriteBool(string key, bool value, bool save);
        void WriteInt(string key, int value, bool save);
    }
}
