using System.Collections.Generic;
using Newtonsoft.Json;

namespace WorldBuilder.Plugins.Serialization
{
    /// <summary>
    /// The ids of the assets a location uses, kept in its zip so that an export can pack them.
    /// </summary>
    public class AssetExportList
    {
        [JsonProperty("Assets")]
        public List<string> Assets = new List<string>();
    }
}
