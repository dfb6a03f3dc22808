using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace WorldBuilder.Core
{
    /// <summary>
    /// Writes and reads only the fields and properties marked [JsonProperty], private ones too.
    /// </summary>
    public class JsonPropertyOnlyContractResolver : DefaultContractResolver
    {
        protected override IList<JsonProperty> CreateProperties(System.Type type, MemberSerialization memberSerialization)
        {
            return base.CreateProperties(type, MemberSerialization.Fields)
                .Where(p => p.AttributeProvider.GetAttributes(typeof(JsonPropertyAttribute), true).Count > 0)
                .ToList();
        }
    }
}
