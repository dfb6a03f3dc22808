// Stand-in for AssimpNet's value types (Vector3D, Color4D, Matrix4x4): the layouts of assimp's aiVector3D,
// aiColor4D and aiMatrix4x4 (row-major, a1..d4), copied as they come from the native import.
using System.Runtime.InteropServices;

namespace Assimp
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector3D
    {
        public float X, Y, Z;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Color4D
    {
        public float R, G, B, A;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct Matrix4x4
    {
        public float A1, A2, A3, A4;
        public float B1, B2, B3, B4;
        public float C1, C2, C3, C4;
        public float D1, D2, D3, D4;
    }
}
