/*
 * Turns a Unity Material into a small JSON object holding its color, its _Metallic and _Smoothness
 * floats and its shader name. On read it builds a new Material from those four values and switches
 * it to a transparent surface when the color's alpha is below one.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using WorldBuilder.AssetManagment;

namespace Scripts.Serialization
{
    public class MaterialConverter : JsonConverter<Material>
    {
        public override void WriteJson(JsonWriter writer, Material material, JsonSerializer serializer)
        {
            writer.WriteStartObject();

            writer.WritePropertyName(nameof(Color));
            // The color goes through the serializer, so when ColorConverter is registered it nests
            // as an r/g/b/a object under the key "Color".
            serializer.Serialize(writer, material.color);

            writer.WritePropertyName("Metallicity");
            serializer.Serialize(writer, material.GetFloat("_Metallic"));

            writer.WritePropertyName("Smoothness");
            serializer.Serialize(writer, material.GetFloat("_Smoothness"));

            writer.WritePropertyName("ShaderName");
            serializer.Serialize(writer, material.shader.name);

            writer.WriteEndObject();
        }

        public override Material ReadJson(JsonReader reader, System.Type objectType, Material existingValue,
            bool hasExistingValue, JsonSerializer serializer)
        {
            JObject jsonObject = serializer.Deserialize<JObject>(reader);
            
            string shaderString = (string) jsonObject["ShaderName"];

            var color = jsonObject[nameof(UnityEngine.Color)]
                .ToObject(typeof(UnityEngine.Color), serializer);
            float metallicity = (float) jsonObject["Metallicity"];
            float smoothness = (float) jsonObject["Smoothness"];

            // Shader.Find looks the shader up by its stored name, so the shader must be findable
            // at runtime.
            var material = new Material(Shader.Find(shaderString));
            material.color = (UnityEngine.Color) color;
            material.SetFloat("_Metallic", metallicity);
            material.SetFloat("_Smoothness", smoothness);

            // For example, a saved alpha of 0.5 makes the material transparent, while 1.0 leaves
            // the shader's default surface type.
            if (material.color.a < 1)
            {
                MaterialSurfaceType.SetSurfaceType(material, MaterialSurfaceType.SurfaceType.Transparent);
            }

            return material;
        }
    }
}
