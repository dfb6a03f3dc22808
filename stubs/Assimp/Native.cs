// Stand-in for AssimpNet's native layer (Assimp.Unmanaged): the C API of Debian's libassimp5 and the
// layouts of the aiScene structures (assimp 5.2, 64-bit) that the managed copies are read from.
using System;
using System.Runtime.InteropServices;

namespace Assimp
{
    internal static unsafe class Native
    {
        /// <summary>
        /// The library is bound by this one file name, so imports work only where libassimp.so.5
        /// can be loaded, such as Linux with that package installed; AssimpNet instead loads the
        /// native build it ships for each platform.
        /// </summary>
        const string LIB = "libassimp.so.5";
        public const int MAXLEN = 1024;

        [DllImport(LIB)] public static extern AiScene* aiImportFile([MarshalAs(UnmanagedType.LPUTF8Str)] string file, uint flags);
        [DllImport(LIB)] public static extern AiScene* aiImportFileFromMemory(byte* buffer, uint length, uint flags,
            [MarshalAs(UnmanagedType.LPUTF8Str)] string hint);
        [DllImport(LIB)] public static extern void aiReleaseImport(AiScene* scene);
        [DllImport(LIB)] public static extern IntPtr aiGetErrorString();
        [DllImport(LIB)] public static extern int aiGetMaterialColor(IntPtr material, [MarshalAs(UnmanagedType.LPUTF8Str)] string key,
            uint type, uint index, Color4D* color);
        [DllImport(LIB)] public static extern uint aiGetMaterialTextureCount(IntPtr material, TextureType type);
        /// <summary>
        /// Only the path is requested: the other out pointers are passed as zero, which assimp
        /// skips, whereas AssimpNet also reads the mapping, UV index, blend, operation and wrap
        /// modes.
        /// </summary>
        [DllImport(LIB)] public static extern int aiGetMaterialTexture(IntPtr material, TextureType type, uint index, AiString* path,
            IntPtr mapping, IntPtr uvIndex, IntPtr blend, IntPtr op, IntPtr mapMode, IntPtr flags);

        public static string ErrorString() => Marshal.PtrToStringUTF8(aiGetErrorString());

        [StructLayout(LayoutKind.Sequential)]
        public struct AiString
        {
            public uint Length;
            public fixed byte Data[MAXLEN];

            public override string ToString()
            {
                fixed (byte* data = Data)
                    return System.Text.Encoding.UTF8.GetString(data, (int)Length);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct AiScene
        {
            public uint Flags;
            public AiNode* RootNode;
            public uint NumMeshes;
            public AiMesh** Meshes;
            public uint NumMaterials;
            public IntPtr* Materials;
            public uint NumAnimations;
            public IntPtr Animations;
            public uint NumTextures;
            public AiTexture** Textures;
            public uint NumLights;
            public IntPtr Lights;
            public uint NumCameras;
            public IntPtr Cameras;
            public AiMetadata* MetaData;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct AiNode
        {
            public AiString Name;
            public Matrix4x4 Transformation;
            public AiNode* Parent;
            public uint NumChildren;
            public AiNode** Children;
            public uint NumMeshes;
            public uint* Meshes;
            public AiMetadata* MetaData;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct AiMesh
        {
            public uint PrimitiveTypes;
            public uint NumVertices;
            public uint NumFaces;
            public Vector3D* Vertices;
            public Vector3D* Normals;
            public Vector3D* Tangents;
            public Vector3D* Bitangents;
            public fixed long Colors[8];
            public fixed long TextureCoords[8];
            public fixed uint NumUVComponents[8];
            public AiFace* Faces;
            public uint NumBones;
            public IntPtr Bones;
            public uint MaterialIndex;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct AiFace
        {
            public uint NumIndices;
            public uint* Indices;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct AiTexture
        {
            public uint Width;
            public uint Height;
            public fixed byte FormatHint[9];
            public IntPtr Data;
            public AiString Filename;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct AiMetadata
        {
            public uint NumProperties;
            public AiString* Keys;
            public AiMetadataEntry* Values;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct AiMetadataEntry
        {
            public MetaDataType Type;
            public void* Data;
        }
    }
}
