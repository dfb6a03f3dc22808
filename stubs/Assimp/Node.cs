// Stand-in for AssimpNet's Node: a managed copy of assimp's aiNode tree (name, transform, mesh indices, children).
using System.Collections.Generic;

namespace Assimp
{
    /// <summary>
    /// Nodes get no Parent here, unlike AssimpNet's, which link back to their parent.
    /// </summary>
    public class Node
    {
        public string Name { get; private set; }
        public Matrix4x4 Transform { get; private set; }
        public List<int> MeshIndices { get; } = new List<int>();
        public List<Node> Children { get; } = new List<Node>();

        internal static unsafe Node FromNative(Native.AiNode* native)
        {
            var node = new Node { Name = native->Name.ToString(), Transform = native->Transformation };
            for (int i = 0; i < native->NumMeshes; i++)
                node.MeshIndices.Add((int)native->Meshes[i]);
            for (int i = 0; i < native->NumChildren; i++)
                node.Children.Add(FromNative(native->Children[i]));
            return node;
        }
    }
}
