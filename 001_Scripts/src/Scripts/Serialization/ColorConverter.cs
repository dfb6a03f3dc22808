/*
 * Converts a Unity Color to and from a JSON object with one float property per channel, named by
 * nameof so the writer and the reader use the same keys r, g, b and a.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Scripts.Serialization
{
    public class ColorConverter : JsonConverter<Color>
    {
        public override void WriteJson(JsonWriter writer, Color value, JsonSerializer serializer)
        {
            // Color.white, for example, is written as {"r":1.0,"g":1.0,"b":1.0,"a":1.0}.
            writer.WriteStartObject();

            writer.WritePropertyName(nameof(value.r));
            serializer.Serialize(writer, value.r);

            writer.WritePropertyName(nameof(value.g));
            serializer.Serialize(writer, value.g);

            writer.WritePropertyName(nameof(value.b));
            serializer.Serialize(writer, value.b);

            writer.WritePropertyName(nameof(value.a));
            serializer.Serialize(writer, value.a);

            writer.WriteEndObject();
        }
        
        public override Color ReadJson(JsonReader reader, System.Type objectType, Color existingValue, 
            bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = serializer.Deserialize<JObject>(reader);
            
            // All four keys must be present. The lookups use the same nameof names the writer
            // emits, so the order of properties in the JSON does not matter.
            return new Color((float) jsonObject[nameof(Color.r)], 
                (float) jsonObject[nameof(Color.g)], 
                (float) jsonObject[nameof(Color.b)], 
                (float) jsonObject[nameof(Color.a)]);
        }
    }
}
