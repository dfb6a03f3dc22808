/*
 * Converts a Unity Vector4 to and from a JSON object with keys x, y, z and w.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scripts.Serialization
{
    public class Vector4Converter : JsonConverter<Vector4>
    {
        public override void WriteJson(JsonWriter writer, Vector4 value, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName(nameof(value.x));
            serializer.Serialize(writer, value.x);

            writer.WritePropertyName(nameof(value.y));
            serializer.Serialize(writer, value.y);

            // w is written before z, but the reader looks each key up by name, so order has no
            // effect: (1, 2, 3, 4) writes {"x":1,"y":2,"w":4,"z":3} and reads back unchanged.
            writer.WritePropertyName(nameof(value.w));
            serializer.Serialize(writer, value.w);

            writer.WritePropertyName(nameof(value.z));
            serializer.Serialize(writer, value.z);

            writer.WriteEndObject();
        }
        
        public override Vector4 ReadJson(JsonReader reader, System.Type objectType, Vector4 existingValue, 
            bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = serializer.Deserialize<JObject>(reader);
            
            // Each of the four keys must be present.
            return new Vector4((float) jsonObject[nameof(Vector4.x)], 
                (float) jsonObject[nameof(Vector4.y)], 
                (float) jsonObject[nameof(Vector4.z)], 
                (float) jsonObject[nameof(Vector4.w)]);
        }
    }
}
