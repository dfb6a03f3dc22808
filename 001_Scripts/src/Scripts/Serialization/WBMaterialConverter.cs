/*
 * Serializes a WBMaterial as its Unity material plus its texture asset id as a string. On read it
 * rebuilds the material through the serializer and parses the id back into a Guid, falling back to
 * Guid.Empty.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Scripts.Serialization
{
    public class WBMaterialConverter : JsonConverter<WBMaterial>
    {
        public override void WriteJson(JsonWriter writer, WBMaterial wbMaterial, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName(nameof(WBMaterial.Material));
            // The Material is written by whatever converter the serializer holds for Material.
            serializer.Serialize(writer, wbMaterial.Material);

            writer.WritePropertyName("TextureAssetGuid");
            serializer.Serialize(writer, wbMaterial.TextureAssetGuidAsString);

            writer.WriteEndObject();
        }
        
        public override WBMaterial ReadJson(JsonReader reader, Type objectType, WBMaterial existingValue, 
            bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject = serializer.Deserialize<JObject>(reader);

            // nameof(UnityEngine.Material) is "Material", the same key that
            // nameof(WBMaterial.Material) produced when writing.
            var material = jsonObject[nameof(UnityEngine.Material)]
                .ToObject(typeof(UnityEngine.Material), serializer);
            
            string idString = (string) jsonObject["TextureAssetGuid"];

            // A missing or empty id and an unparseable one such as "abc" all give Guid.Empty; only
            // a valid Guid string is kept.
            if (string.IsNullOrEmpty(idString))
            {
                return new WBMaterial((UnityEngine.Material) material, Guid.Empty);
            }
            else
            {
                if (Guid.TryParse(idString, out Guid newGuid))
                {
                    return new WBMaterial((UnityEngine.Material) material, newGuid);
                }
                else
                {
                    return new WBMaterial((UnityEngine.Material) material, Guid.Empty);
                }
            }
        }
    }
}
