/*
 * Loads a 3D model file through Assimp.Net and converts it into the program's Model. Embedded
 * textures are decoded into Texture2D objects keyed by file name, the node tree is copied
 * recursively, and each node's Assimp meshes are merged into one Mesh3D with one submesh and
 * material per Assimp mesh. The three LoadMesh3D overloads differ only in their input (file path,
 * byte array or open stream) and run the same steps. Each call replaces m_Scene and m_Model, and
 * GenerateMesh3D reads m_Scene, so node generation must follow the import within the same call.
 */
using System.Collections.Generic;
using System.IO;
using Assimp;
using UnityEngine;
using Material = WorldBuilderModelImport.AssimpNetImplementation.Material;
using Mesh3D = WorldBuilderModelImport.AssimpNetImplementation.Mesh3D;
using Quaternion = UnityEngine.Quaternion;
using SubMesh3D = WorldBuilderModelImport.AssimpNetImplementation.SubMesh3D;

namespace WorldBuilderModelImport.AssimpNetImplementation
{
    public class AssimpNetImporter : IAssetImport3D
    {
        /// <summary>
        /// The scene of the current import; GenerateMesh3D looks meshes and materials up in it by
        /// index.
        /// </summary>
        private Scene m_Scene;
        private Model m_Model;

        public Model LoadMesh3D(string path)
        {
            m_Model = new Model();
            using var importer = new AssimpContext();
            // Assimp returns left-handed coordinates, triangles only, and normals where the file
            // has none. The per-vertex code relies on three indices per face and on Normals being
            // filled.
            m_Scene = importer.ImportFile(path, PostProcessSteps.MakeLeftHanded | PostProcessSteps.Triangulate |
                                                PostProcessSteps.GenerateNormals);

            if (m_Scene.HasTextures)
            {
                for (int i = 0; i < m_Scene.TextureCount; i++)
                {
                    // The 1x1 size is a placeholder; LoadImage replaces it with the decoded
                    // image's size and format.
                    Texture2D texture = new Texture2D(1, 1);
                    texture.LoadImage(m_Scene.Textures[i].CompressedData);

                    m_Model.Textures.Add(m_Scene.Textures[i].Filename, texture);
                }
            }


            // The root node is renamed after the file, so "models/chair.fbx" becomes "chair".
            m_Model.Node = GenerateNode(m_Scene.RootNode, m_Scene.MeshCount <= 1);
            m_Model.Node.Name = Path.GetFileNameWithoutExtension(path);
            m_Model.MeshCount = m_Scene.MeshCount;
            // The unit scale comes from the file's UnitScaleFactor metadata and defaults to 1 when
            // that entry is absent.
            m_Model.ScaleFactor = m_Scene.Metadata.TryGetValue("UnitScaleFactor", out var unitScale) ? (float)unitScale.Data : 1f;

            return m_Model;
        }


        public Model LoadMesh3D(byte[] file, string filePath)
        {
            m_Model = new Model();
            using var importer = new AssimpContext();

            using (MemoryStream stream = new MemoryStream(file))
            {
                // The extension, such as ".fbx", is passed as the format hint because the data
                // comes from memory rather than a named file.
                m_Scene = importer.ImportFileFromStream(stream,
                    PostProcessSteps.MakeLeftHanded | PostProcessSteps.Triangulate | PostProcessSteps.GenerateNormals,
                    Path.GetExtension(filePath));
            }

            if (m_Scene.HasTextures)
            {
                for (int i = 0; i < m_Scene.TextureCount; i++)
                {
                    Texture2D texture = new Texture2D(1, 1);
                    texture.LoadImage(m_Scene.Textures[i].CompressedData);

                    m_Model.Textures.Add(m_Scene.Textures[i].Filename, texture);
                }
            }

            m_Model.Node = GenerateNode(m_Scene.RootNode, m_Scene.MeshCount <= 1);
            m_Model.Node.Name = Path.GetFileNameWithoutExtension(filePath);
            m_Model.MeshCount = m_Scene.MeshCount;
            m_Model.ScaleFactor = m_Scene.Metadata.TryGetValue("UnitScaleFactor", out var unitScale) ? (float)unitScale.Data : 1f;

            return m_Model;
        }
        
        /// <summary>
        /// The stream is read but not disposed here; the caller keeps ownership of it.
        /// </summary>
        public Model LoadMesh3D(Stream file, string filePath)
        {
            m_Model = new Model();
            using var importer = new AssimpContext();

            m_Scene = importer.ImportFileFromStream(file,
                PostProcessSteps.MakeLeftHanded | PostProcessSteps.Triangulate | PostProcessSteps.GenerateNormals,
                Path.GetExtension(filePath));

            if (m_Scene.HasTextures)
            {
                for (int i = 0; i < m_Scene.TextureCount; i++)
                {
                    Texture2D texture = new Texture2D(1, 1);
                    texture.LoadImage(m_Scene.Textures[i].CompressedData);

                    m_Model.Textures.Add(m_Scene.Textures[i].Filename, texture);
                }
            }

            m_Model.Node = GenerateNode(m_Scene.RootNode, m_Scene.MeshCount <= 1);
            m_Model.Node.Name = Path.GetFileNameWithoutExtension(filePath);
            m_Model.MeshCount = m_Scene.MeshCount;
            m_Model.ScaleFactor = m_Scene.Metadata.TryGetValue("UnitScaleFactor", out var unitScale) ? (float)unitScale.Data : 1f;

            return m_Model;
        }

        private Node GenerateNode(Assimp.Node assimpNode, bool singleMesh)
        {
            // Each Assimp node maps to one Node with the same name and transform, and its children
            // are built recursively from the same scene.
            Node node = new Node();
            node.Name = assimpNode.Name;

            node.Transform = assimpNode.Transform;
            node.Mesh = GenerateMesh3D(assimpNode.MeshIndices);

            foreach (var child in assimpNode.Children)
            {
                node.Children.Add(GenerateNode(child, false));
            }

            return node;
        }

        Mesh3D GenerateMesh3D(List<int> meshIndices)
        {
            // Nodes that reference no meshes get a null Mesh.
            if (meshIndices == null || meshIndices.Count == 0)
                return null;

            Mesh3D mesh = new Mesh3D();

            // The vertices of all Assimp meshes on this node share one list, so indexOffset shifts
            // each submesh's local indices past the vertices added before it. With a first mesh of
            // 24 vertices, the second mesh's index 0 becomes 24.
            int indexOffset = 0;
            for (int i = 0; i < meshIndices.Count; i++)
            {
                SubMesh3D subMesh = new SubMesh3D();

                var assimpMesh = m_Scene.Meshes[meshIndices[i]];

                for (int j = 0; j < assimpMesh.VertexCount; j++)
                {
                    var vertex = assimpMesh.Vertices[j];
                    // X and Z are negated for positions and normals alike, so (1, 2, 3) becomes
                    // (-1, 2, -3).
                    mesh.Vertices.Add(new Vector3(-vertex.X, vertex.Y, -vertex.Z));

                    var normal = assimpMesh.Normals[j];
                    mesh.Normals.Add(new Vector3(-normal.X, normal.Y, -normal.Z));

                    // Only UV channel 0 is used. Example: a first mesh of 4 vertices without UVs
                    // is followed by one with UVs. At the second mesh's first vertex,
                    // Vertices.Count is 5, so four zeros are padded before its UV.
                    if (j < assimpMesh.TextureCoordinateChannels[0].Count)
                    {
                        // Vertices of earlier submeshes without UVs get zeros, so each UV stays with its vertex.
                        while (mesh.UVs.Count < mesh.Vertices.Count - 1)
                            mesh.UVs.Add(Vector2.zero);

                        var uv = assimpMesh.TextureCoordinateChannels[0][j];
                        mesh.UVs.Add(new Vector2(uv.X, uv.Y));
                    }
                }

                foreach (var face in assimpMesh.Faces)
                {
                    // Triangle indices are emitted in reverse, so a face (0, 1, 2) is stored as
                    // (2, 1, 0).
                    subMesh.Indices.Add(face.Indices[2] + indexOffset);
                    subMesh.Indices.Add(face.Indices[1] + indexOffset);
                    subMesh.Indices.Add(face.Indices[0] + indexOffset);
                }

                indexOffset += assimpMesh.VertexCount;

                // Each submesh gets its own material built from the Assimp material it references.
                // AlbedoColor keeps only R, G and B, so the diffuse alpha is dropped.
                var material = m_Scene.Materials[assimpMesh.MaterialIndex];

                string texFilePath = material.TextureDiffuse.FilePath;
                var colorDiff = material.ColorDiffuse;

                Material newMaterial = new Material
                {
                    AlbedoTexturePath = texFilePath,
                    AlbedoColor = new Vector3(colorDiff.R, colorDiff.G, colorDiff.B)
                };

                // Optional maps are read from slot 0 of each texture type. A path stays unset when
                // the material has no such map, and slot is reused across the checks.
                if (material.GetMaterialTexture(TextureType.Metalness, 0, out var slot))
                {
                    newMaterial.MetallicTexturePath = slot.FilePath;
                }

                if (material.GetMaterialTexture(TextureType.Normals, 0, out slot))
                {
                    newMaterial.NormalTexturePath = slot.FilePath;
                }

                if (material.GetMaterialTexture(TextureType.Height, 0, out slot))
                {
                    newMaterial.HeightTexturePath = slot.FilePath;
                }

                if (material.GetMaterialTexture(TextureType.AmbientOcclusion, 0, out slot))
                {
                    newMaterial.OcclusionTexturePath = slot.FilePath;
                }

                if (material.GetMaterialTexture(TextureType.Emissive, 0, out slot))
                {
                    newMaterial.EmissionTexturePath = slot.FilePath;
                }

                subMesh.Material = newMaterial;

                mesh.SubMeshes.Add(subMesh);
            }

            return mesh;
        }
    }
}
