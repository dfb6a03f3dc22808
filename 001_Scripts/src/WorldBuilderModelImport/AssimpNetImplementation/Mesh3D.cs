using System.Collections.Generic;
using UnityEngine;

namespace WorldBuilderModelImport.AssimpNetImplementation
{
    /// <summary>
    /// A mesh of an imported model: vertex lists shared by its sub-meshes.
    /// </summary>
    public class Mesh3D
    {
        public List<Vector3> Vertices { get; } = new List<Vector3>();
        public List<Vector3> Normals { get; } = new List<Vector3>();

        /// <summary>UV channel 0.</summary>
        public List<Vector2> UVs { get; } = new List<Vector2>();

        public List<SubMesh3D> SubMeshes { get; } = new List<SubMesh3D>();
    }
}
