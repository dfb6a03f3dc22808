/*
 * Converts a Unity Vector3 to and from a JSON object with keys x, y and z, taken via nameof so
 * both directions use identical names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scripts.Serialization
{
    public class Vector3Converter : JsonConverter<Vector3>
    {
        public override void WriteJson(JsonWriter writer, Vector3 value, JsonSerializer serializer)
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
        
        public override Vector3 ReadJson(JsonReader reader, System.Type objectType, Vector3 existingValue, 
            bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = serializer.Deserialize<JObject>(reader);
            
            // Needs an object with all three keys; unlike the float3 reader, there is no fallback
            // for null or empty input.
            return new Vector3((float) jsonObject[nameof(Vector3.x)], 
                (float) jsonObject[nameof(Vector3.y)], 
                (float) jsonObject[nameof(Vector3.z)]);
        }
    }
}
