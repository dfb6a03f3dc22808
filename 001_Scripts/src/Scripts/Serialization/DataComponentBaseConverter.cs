/*
 * Serializes any DataComponentBase by reflection. It writes the concrete type name under "$type",
 * followed by every instance field marked with JsonProperty, and rebuilds the object by resolving
 * that type name, creating an instance and filling the same fields. WriteJson and ReadJson agree
 * on the field set because both scan the runtime type's public and non-public instance fields and
 * use each field's own name as the JSON key.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WorldBuilder.Core.Components;

namespace Scripts.Serialization
{
    public class DataComponentBaseConverter : JsonConverter<DataComponentBase>
    {
        public override void WriteJson(JsonWriter writer, DataComponentBase value, JsonSerializer serializer)
        {
            // This converter writes the object itself, so the serializer's own callback handling
            // does not run. Instead the first method found that carries OnSerializing is invoked
            // here, letting the component prepare its fields before they are read.
            var methodInfo = value.GetType()
                .GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .FirstOrDefault(m => m.GetCustomAttributes(typeof(OnSerializingAttribute), true).Any());
            
            if(methodInfo != null) 
                methodInfo.Invoke(value, new object[]{ new StreamingContext(StreamingContextStates.All) });

            writer.WriteStartObject();

            writer.WritePropertyName("$type");
            writer.WriteValue(value.GetType().AssemblyQualifiedName);
            
            foreach (var fieldInfo in value.GetType()
                .GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                // Only attributes declared directly on the field count, because inherit is false.
                // The key is fieldInfo.Name, so a field m_Speed tagged JsonProperty("Speed") is
                // written as "m_Speed".
                if (fieldInfo.GetCustomAttributes(typeof(JsonPropertyAttribute), false).Length > 0)
                {
                    writer.WritePropertyName(fieldInfo.Name);
                    serializer.Serialize(writer, fieldInfo.GetValue(value));
                }
            }

            writer.WriteEndObject();
        }

        public override DataComponentBase ReadJson(JsonReader reader, Type objectType, DataComponentBase existingValue, 
            bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            JObject jsonObject = JObject.Load(reader);
            string typeName = (string)jsonObject["$type"];
            Type instanceType = string.IsNullOrEmpty(typeName) ? null : Type.GetType(typeName);

            // Rejects a missing or unresolvable type name, a type outside DataComponentBase, one
            // not assignable to the requested type, or an abstract type, before anything is
            // instantiated.
            if (instanceType == null
                || !typeof(DataComponentBase).IsAssignableFrom(instanceType)
                || !objectType.IsAssignableFrom(instanceType)
                || instanceType.IsAbstract)
            {
                throw new JsonSerializationException(
                    $"Type '{typeName}' is not a valid {objectType.Name}.");
            }

            // Requires a parameterless constructor on the concrete type.
            var instance = (DataComponentBase) Activator.CreateInstance(instanceType);

            foreach (FieldInfo fieldInfo in instanceType.GetFields(BindingFlags.Public 
                                                                   | BindingFlags.NonPublic 
                                                                   | BindingFlags.Instance))
            {
                // A field that is missing from the JSON, or whose value fails to convert, throws
                // inside this block and is skipped, so it keeps the value the constructor gave it.
                try
                {
                    if (fieldInfo.GetCustomAttributes(typeof(JsonPropertyAttribute), false).Length > 0)
                    {
                        var fieldValue = jsonObject[fieldInfo.Name].ToObject(fieldInfo.FieldType, serializer);
                        fieldInfo.SetValue(instance, fieldValue);
                    }
                }
                catch {}
            }
                
            return instance;
        }
    }
}
