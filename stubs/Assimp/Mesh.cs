// Stand-in for AssimpNet's Mesh and Face: managed copies of assimp's aiMesh (vertices, normals, the 8 UV
// channels, faces, material index). Lists the file lacks are empty, as in AssimpNet.
using System.Collections.Generic;

namespace Assimp
{
    /// <summary>
    /// Unlike AssimpNet's Mesh, only vertices, normals, UV channels, faces and material index are
    /// copied; tangents, bitangents, vertex colours, bones and the mesh name are not read.
    /// </summary>
    public class Mesh
    {
        public List<Vector3D> Vertices { get; } = new List<Vector3D>();
        public List<Vector3D> Normals { get; } = new List<Vector3D>();
        public List<Vector3D>[] TextureCoordinateChannels { get; } = new List<Vector3D>[8];
        public List<Face> Faces { get; } = new List<Face>();
        public int MaterialIndex { get; private set; }

        public int VertexCount => Vertices.Count;

        internal static unsafe Mesh FromNative(Native.AiMesh* native)
        {
            var mesh = new Mesh { MaterialIndex = (int)native->MaterialIndex };
            int count = (int)native->NumVertices;
            for (int c = 0; c < 8; c++)
            {
                mesh.TextureCoordinateChannels[c] = new List<Vector3D>();
                var uvs = (Vector3D*)native->TextureCoords[c];
                for (int j = 0; uvs != null && j < count; j++)
                    mesh.TextureCoordinateChannels[c].Add(uvs[j]);
            }
            for (int j = 0; j < count; j++)
            {
                mesh.Vertices.Add(native->Vertices[j]);
                if (native->Normals != null)
                    mesh.Normals.Add(native->Normals[j]);
            }
            for (int f = 0; f < native->NumFaces; f++)
            {
                var face = new Face();
                for (int k = 0; k < native->Faces[f].NumIndices; k++)
                    face.Indices.Add((int)native->Faces[f].Indices[k]);
                mesh.Faces.Add(face);
            }
            return mesh;
        }
    }

    public class Face
    {
        public List<int> Indices { get; } = new List<int>();
    }
}
