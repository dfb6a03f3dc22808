// Stand-in for AssimpNet's PostProcessSteps: the flags the project asks for, with assimp's aiProcess_* values.
using System;

namespace Assimp
{
    [Flags]
    public enum PostProcessSteps
    {
        MakeLeftHanded = 0x4,
        Triangulate = 0x8,
        GenerateNormals = 0x20
    }
}
