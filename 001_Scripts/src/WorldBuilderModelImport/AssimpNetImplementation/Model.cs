using System.Collections.Generic;
using UnityEngine;

namespace WorldBuilderModelImport.AssimpNetImplementation
{
    /// <summary>
    /// An imported model: its node tree, the textures embedded in the file and the file's unit scale.
    /// </summary>
    public class Model
    {
        /// <summary>The root node; it carries the file's name.</summary>
        public Node Node { get; set; }

        /// <summary>The textures embedded in the file, by their file name.</summary>
        public Dictionary<string, Texture2D> Textures { get; } = new Dictionary<string, Texture2D>();

        /// <summary>The number of meshes in the file.</summary>
        public int MeshCount { get; set; }

        /// <summary>The file's unit scale factor.</summary>
        public float ScaleFactor { get; set; }
    }
}
