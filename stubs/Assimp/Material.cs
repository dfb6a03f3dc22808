// Stand-in for AssimpNet's Material, TextureSlot and TextureType: the diffuse colour and the texture slots
// of an aiMaterial, read through aiGetMaterialColor and aiGetMaterialTexture at import.
using System;
using System.Collections.Generic;

namespace Assimp
{
    /// <summary>assimp's aiTextureType values.</summary>
    public enum TextureType
    {
        /// <summary>
        /// Only six of assimp's texture types are listed here, unlike AssimpNet's TextureType,
        /// which has them all; FromNative reads slots only for these six, so specular, opacity,
        /// roughness and other textures are dropped.
        /// </summary>
        Diffuse = 1,
        Emissive = 4,
        Height = 5,
        Normals = 6,
        Metalness = 15,
        AmbientOcclusion = 17
    }

    /// <summary>
    /// A slot keeps only path, type and index, unlike AssimpNet's, which also carries mapping, UV
    /// index, blend factor, operation, wrap modes and flags.
    /// </summary>
    public struct TextureSlot
    {
        public string FilePath;
        public TextureType TextureType;
        public int TextureIndex;
    }

    public class Material
    {
        Color4D? m_ColorDiffuse;
        readonly List<TextureSlot> m_Textures = new List<TextureSlot>();

        /// <summary>The "$clr.diffuse" colour; all zero when the material has none.</summary>
        public Color4D ColorDiffuse => m_ColorDiffuse ?? default;

        public TextureSlot TextureDiffuse
        {
            get
            {
                GetMaterialTexture(TextureType.Diffuse, 0, out TextureSlot slot);
                return slot;
            }
        }

        public bool GetMaterialTexture(TextureType type, int texIndex, out TextureSlot texture)
        {
            foreach (TextureSlot slot in m_Textures)
            {
                if (slot.TextureType == type && slot.TextureIndex == texIndex)
                {
                    texture = slot;
                    return true;
                }
            }
            texture = default;
            return false;
        }

        internal static unsafe Material FromNative(IntPtr native)
        {
            var material = new Material();
            Color4D color;
            if (Native.aiGetMaterialColor(native, "$clr.diffuse", 0, 0, &color) == 0)
                material.m_ColorDiffuse = color;

            foreach (TextureType type in Enum.GetValues<TextureType>())
            {
                uint count = Native.aiGetMaterialTextureCount(native, type);
                for (uint i = 0; i < count; i++)
                {
                    Native.AiString path;
                    if (Native.aiGetMaterialTexture(native, type, i, &path, 0, 0, 0, 0, 0, 0) == 0)
                        material.m_Textures.Add(new TextureSlot { FilePath = path.ToString(), TextureType = type, TextureIndex = (int)i });
                }
            }
            return material;
        }
    }
}
