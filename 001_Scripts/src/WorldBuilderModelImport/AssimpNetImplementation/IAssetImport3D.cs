using System.IO;

namespace WorldBuilderModelImport.AssimpNetImplementation
{
    /// <summary>
    /// Imports a 3D model file into the neutral <see cref="Model"/> description.
    /// </summary>
    public interface IAssetImport3D
    {
        /// <summary>Imports the model file at the path.</summary>
        Model LoadMesh3D(string path);

        /// <summary>Imports a model from the file's bytes; the path gives its name and format (extension).</summary>
        Model LoadMesh3D(byte[] file, string filePath);

        /// <summary>Imports a model from a stream; the path gives its name and format (extension).</summary>
        Model LoadMesh3D(Stream file, string filePath);
    }
}
