using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WorldBuilder.Core.Components
{
    /// <summary>
    /// Who an object of the location is: its lasting id, its name and its tags.
    /// </summary>
    public class ObjectIdentifierData : DataComponentBase
    {
        #region Fields
        [JsonProperty]
        private string m_GuidString = System.Guid.NewGuid().ToString();

        [JsonProperty]
        private string m_Name = "";

        [JsonProperty]
        private HashSet<string> m_Tags = new HashSet<string>();
        #endregion

        #region Properties
        public string GuidString => m_GuidString;
        public Guid Guid => Guid.Parse(m_GuidString);
        public string Name => m_Name;
        public HashSet<string> Tags => m_Tags;
        #endregion

        #region Methods - Public
        /// <summary>
        /// The object's game object takes the name too.
        /// </summary>
        public void ChangeName(string newName)
        {
            m_Name = newName;
            gameObject.name = newName;
        }
        #endregion

        #region Methods - Protected
        protected override void ApplyLoadedData()
        {
            gameObject.name = m_Name;
        }
        #endregion
    }
}
