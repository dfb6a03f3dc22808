// Stand-in for AssimpNet's Metadata: assimp's aiMetadata as a dictionary of entries with typed values (empty when the
// format sets none, e.g. OBJ; FBX sets "UnitScaleFactor" as a float).
using System.Collections.Generic;

namespace Assimp
{
    public enum MetaDataType
    {
        Bool = 0,
        Int32 = 1,
        UInt64 = 2,
        Float = 3,
        Double = 4,
        String = 5,
        Vector3D = 6
    }

    public sealed class Metadata : Dictionary<string, Metadata.Entry>
    {
        /// <summary>
        /// An entry keeps only its Data, unlike AssimpNet's, which also carries its DataType.
        /// </summary>
        public struct Entry
        {
            public object Data { get; }

            public Entry(object data)
            {
                Data = data;
            }
        }

        internal static unsafe Metadata FromNative(Native.AiMetadata* native)
        {
            var metadata = new Metadata();
            if (native == null)
                return metadata;
            for (int i = 0; i < native->NumProperties; i++)
            {
                Native.AiMetadataEntry entry = native->Values[i];
                object data = entry.Type switch
                {
                    MetaDataType.Bool => *(byte*)entry.Data != 0,
                    MetaDataType.Int32 => *(int*)entry.Data,
                    MetaDataType.UInt64 => *(ulong*)entry.Data,
                    MetaDataType.Float => *(float*)entry.Data,
                    MetaDataType.Double => *(double*)entry.Data,
                    MetaDataType.String => ((Native.AiString*)entry.Data)->ToString(),
                    MetaDataType.Vector3D => *(Vector3D*)entry.Data,
                    _ => null
                };
                metadata[native->Keys[i].ToString()] = new Entry(data);
            }
            return metadata;
        }
    }
}
