using System.Collections.Generic;
using Assimp;

namespace WorldBuilderModelImport.AssimpNetImplementation
{
    /// <summary>
    /// A node of an imported model: its transform relative to the parent, its mesh (or null) and its children.
    /// </summary>
    public class Node
    {
        public string Name { get; set; }

        /// <summary>The transform as assimp gives it (row-major), not mirrored like the vertices.</summary>
        public Matrix4x4 Transform { get; set; }

        /// <summary>The node's meshes merged into one, one sub-mesh each; null for a node without meshes.</summary>
        public Mesh3D Mesh { get; set; }

        public List<Node> Children { get; } = new List<Node>();
    }
}
