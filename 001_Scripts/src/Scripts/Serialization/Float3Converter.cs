/*
 * Converts a Unity.Mathematics float3 to and from a JSON object with keys x, y and z, and
 * tolerates a null or empty object on read.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Unity.Mathematics;

namespace Scripts.Serialization
{
    public class Float3Converter : JsonConverter<float3>
    {
        public override void WriteJson(JsonWriter writer, float3 value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName(nameof(value.x));
            serializer.Serialize(writer, value.x);

            writer.WritePropertyName(nameof(value.y));
            serializer.Serialize(writer, value.y);

            writer.WritePropertyName(nameof(value.z));
            serializer.Serialize(writer, value.z);

            writer.WriteEndObject();
        }
        
        public override float3 ReadJson(JsonReader reader, System.Type objectType, float3 existingValue, 
            bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = serializer.Deserialize<JObject>(reader);
            
            // A JSON null or {} yields float3(0, 0, 0) instead of failing, so a position saved as
            // {} loads at the origin.
            if(jsonObject == null || !jsonObject.HasValues)
                return default;
            
            // The literal keys here match the nameof output of WriteJson.
            return new float3((float) jsonObject["x"], 
                (float) jsonObject["y"], 
                (float) jsonObject["z"]);
        }
    }
}
