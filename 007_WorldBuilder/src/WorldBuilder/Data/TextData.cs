using System.Collections.Generic;

namespace WorldBuilder.Data
{
    /// <summary>
    /// The texts of a text asset, each under its key.
    /// </summary>
    public class TextData
    {
        #region Fields
        private readonly Dictionary<string, string> m_TextLibrary = new Dictionary<string, string>();
        #endregion

        #region Properties
        public Dictionary<string, string> TextLibrary => m_TextLibrary;
        public int EntriesCount => m_TextLibrary.Count;
        #endregion
    }
}
