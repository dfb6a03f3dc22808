using UnityEngine;

namespace WorldBuilderModelImport.AssimpNetImplementation
{
    /// <summary>
    /// The material of an imported sub-mesh: its diffuse colour and the paths of its texture maps, as the file names them.
    /// </summary>
    public class Material
    {
        public Vector3 AlbedoColor { get; set; }
        public string AlbedoTexturePath { get; set; }
        public string MetallicTexturePath { get; set; }
        public string NormalTexturePath { get; set; }
        public string HeightTexturePath { get; set; }
        public string OcclusionTexturePath { get; set; }
        public string EmissionTexturePath { get; set; }
    }
}
