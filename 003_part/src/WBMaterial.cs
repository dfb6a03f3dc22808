using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// This class is used to serialized materials. This is used because serializing
/// materials can be tricky for unity, TextureAssetGuids need to be manipulated first.
/// </summary>
public class WBMaterial
{
    /// <summary>
    /// The actual material that is referenced by WBMaterial.
    /// </summary>
    [JsonProperty("Material")]
    Material m_Material;
    /// <summary>
    /// Marked JsonIgnore so the material is written to JSON once, under the "Material" key of the
    /// private field, not again through this property.
    /// </summary>
    [JsonIgnore]
    public Material Material => m_Material;

    /// <summary>
    /// A String version of the material's texture's asset guid.
    /// </summary>
    [JsonProperty("TextureAssetGuid")]
    string m_TextureAssetGuidAsString;
    [JsonIgnore]
    public string TextureAssetGuidAsString => m_TextureAssetGuidAsString;

    /// <summary>
    /// The textures's asset Guid.
    /// </summary>
    [JsonIgnore]
    Guid m_TextureAssetGuid;

    /// <summary>
    /// Create a new WBMaterial with a null texture asset guid.
    /// </summary>
    /// <param name="material">The material a WBMaterial will be create around.</param>
    public WBMaterial(Material material)
    {
        // No Guid is taken here, so the Guid stays Guid.Empty and its string form stays null.
        m_Material = material;
    }

    /// <summary>
    /// Create a new WBMaterial with a NON null texture asset guid.
    /// </summary>
    /// <param name="material">The material a WBMaterial will be create around.</param>
    /// <param name="textureAssetGuid"></param>
    public WBMaterial(Material material, Guid textureAssetGuid)
    {
        m_Material = material;
        m_TextureAssetGuid = textureAssetGuid;
        // For some reason, Assets.GetTextureAssetGuid is not hitting the
        // field for some reason. This is a quick and dirty fix.
        if (m_TextureAssetGuid != Guid.Empty)
        {
            // Only a non-empty Guid is turned into text, so a Guid.Empty argument leaves the
            // string null, the same as the one-argument constructor. The text uses the default "D"
            // format, e.g. 8-4-4-4-12 hex digits.
            m_TextureAssetGuidAsString = m_TextureAssetGuid.ToString();
        }
    }
}
