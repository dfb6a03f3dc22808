using System.Collections.Generic;

namespace WorldBuilderModelImport.AssimpNetImplementation
{
    /// <summary>
    /// The triangles of a mesh that share one material.
    /// </summary>
    public class SubMesh3D
    {
        /// <summary>Three indices a triangle into the mesh's vertex lists.</summary>
        public List<int> Indices { get; } = new List<int>();

        public Material Material { get; set; }
    }
}
