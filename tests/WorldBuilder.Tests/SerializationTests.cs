/*
 * Round-trips Unity and Unity.Mathematics values through Newtonsoft.Json using the project's
 * converters, each test building its own settings. The tests also check three cases: an empty JSON
 * object reads as a zero float3, a null entry in a data component array survives the settings from
 * LocationCreator, and a WBMaterial keeps its shader, alpha, metallic value and texture guid.
 */
using Newtonsoft.Json;
using Scripts.Serialization;
using Unity.Mathematics;
using UnityEngine;
using Xunit;

public class SerializationTests
{
    /// <summary>
    /// RoundTrip uses these settings both to write and to read, so each converter here must handle
    /// both directions for its type.
    /// </summary>
    static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
    {
        Converters = { new ColorConverter(), new Vector3Converter(), new Vector4Converter(), new Float3Converter() }
    };

    /// <summary>
    /// Writes the value to JSON and reads it back as the same T. A converter that writes a member
    /// it does not read back shows up as a changed value.
    /// </summary>
    static T RoundTrip<T>(T value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value, Settings), Settings);

    [Fact]
    public void ConvertersWriteAndReadBackTheirValues()
    {
        // The floats are compared exactly, so the written text must parse back to the very same
        // float values.
        Color color = RoundTrip(new Color(0.1f, 0.2f, 0.3f, 0.4f));
        Assert.Equal((0.1f, 0.2f, 0.3f, 0.4f), (color.r, color.g, color.b, color.a));
        Vector3 vector3 = RoundTrip(new Vector3(1, -2, 3.5f));
        Assert.Equal((1f, -2f, 3.5f), (vector3.x, vector3.y, vector3.z));
        Vector4 vector4 = RoundTrip(new Vector4(1, 2, 3, 4));
        Assert.Equal((1f, 2f, 3f, 4f), (vector4.x, vector4.y, vector4.z, vector4.w));
        float3 f3 = RoundTrip(new float3(7, 8, 9));
        Assert.Equal((7f, 8f, 9f), (f3.x, f3.y, f3.z));
    }

    [Fact]
    public void Float3ReadsAnEmptyObjectAsDefault()
    {
        // The object has no members, and all three components are expected to stay zero.
        float3 value = JsonConvert.DeserializeObject<float3>("{}", Settings);
        Assert.Equal((0f, 0f, 0f), (value.x, value.y, value.z));
    }

    [Fact]
    public void ANullDataComponentIsReadBackAsNull()
    {
        // Uses LocationCreator's settings instead of Settings, so whatever that method configures
        // is what is under test for the null entry.
        JsonSerializerSettings settings = WorldBuilder.Core.LocationCreator.CreateJsonSerializerSettings();
        string json = JsonConvert.SerializeObject(new WorldBuilder.Core.Components.DataComponentBase[] { null }, settings);
        Assert.Null(Assert.Single(JsonConvert.DeserializeObject<WorldBuilder.Core.Components.DataComponentBase[]>(json, settings)));
    }
}

public class MaterialSerializationTests
{
    [Fact]
    public void AWBMaterialWritesAndReadsBackItsMaterialAndTextureGuidAndATranslucentColourMakesItTransparent()
    {
        var settings = new JsonSerializerSettings { Converters = { new ColorConverter(), new MaterialConverter(), new WBMaterialConverter() } };
        // Alpha 0.5 is below 1. The assertion on _Surface below depends on that.
        var material = new Material(Shader.Find("Lit")) { color = new Color(1, 0, 0, 0.5f) };
        material.SetFloat("_Metallic", 0.25f);
        var texture = System.Guid.NewGuid();

        var read = JsonConvert.DeserializeObject<WBMaterial>(JsonConvert.SerializeObject(new WBMaterial(material, texture), settings), settings);

        Assert.Equal(("Lit", 0.5f, 0.25f), (read.Material.shader.name, read.Material.color.a, read.Material.GetFloat("_Metallic")));
        Assert.Equal(texture.ToString(), read.TextureAssetGuidAsString);
        // The material read back must report the Transparent surface type in _Surface, although
        // only the colour's alpha was set before writing.
        Assert.Equal((float)WorldBuilder.AssetManagment.MaterialSurfaceType.SurfaceType.Transparent, read.Material.GetFloat("_Surface"));
    }
}
