// Stand-in for AssimpNet's Scene and EmbeddedTexture: managed copies of assimp's aiScene (meshes,
// materials, node tree, embedded textures, metadata).
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Assimp
{
    /// <summary>
    /// Animations, cameras and lights are not copied here, unlike AssimpNet's Scene, which holds
    /// them too.
    /// </summary>
    public class Scene
    {
        public Node RootNode { get; private set; }
        public List<Mesh> Meshes { get; } = new List<Mesh>();
        public List<Material> Materials { get; } = new List<Material>();
        public List<EmbeddedTexture> Textures { get; } = new List<EmbeddedTexture>();
        public Metadata Metadata { get; private set; }

        public int MeshCount => Meshes.Count;
        public int TextureCount => Textures.Count;
        public bool HasTextures => Textures.Count > 0;

        internal static unsafe Scene FromNative(Native.AiScene* native)
        {
            var scene = new Scene();
            for (int i = 0; i < native->NumMeshes; i++)
                scene.Meshes.Add(Mesh.FromNative(native->Meshes[i]));
            for (int i = 0; i < native->NumMaterials; i++)
                scene.Materials.Add(Material.FromNative(native->Materials[i]));
            for (int i = 0; i < native->NumTextures; i++)
                scene.Textures.Add(EmbeddedTexture.FromNative(native->Textures[i]));
            scene.RootNode = native->RootNode == null ? null : Node.FromNative(native->RootNode);
            scene.Metadata = Metadata.FromNative(native->MetaData);
            return scene;
        }
    }

    public class EmbeddedTexture
    {
        /// <summary>The file's bytes (PNG, JPG...) when the texture is compressed; null otherwise.</summary>
        public byte[] CompressedData { get; private set; }
        public string Filename { get; private set; }

        internal static unsafe EmbeddedTexture FromNative(Native.AiTexture* native)
        {
            var texture = new EmbeddedTexture { Filename = native->Filename.ToString() };
            // An uncompressed texture keeps no texels here, where AssimpNet fills
            // NonCompressedData with them.
            if (native->Height == 0)
            {
                texture.CompressedData = new byte[native->Width];
                Marshal.Copy(native->Data, texture.CompressedData, 0, (int)native->Width);
            }
            return texture;
        }
    }
}
