// Stand-in for AssimpNet's AssimpContext: imports through Debian's libassimp5 (aiImportFile,
// aiImportFileFromMemory), copies the scene into managed objects and releases the native one.
using System;
using System.IO;

namespace Assimp
{
    public class AssimpContext : IDisposable
    {
        /// <summary>Each import releases its native scene itself, so there is nothing left to free.</summary>
        public void Dispose()
        {
        }

        public unsafe Scene ImportFile(string file, PostProcessSteps postProcessFlags)
        {
            Native.AiScene* native = Native.aiImportFile(file, (uint)postProcessFlags);
            return TakeScene(native);
        }

        /// <summary>Reads the stream to its end; formatHint is the file extension (with or without its dot).</summary>
        public unsafe Scene ImportFileFromStream(Stream stream, PostProcessSteps postProcessFlags, string formatHint)
        {
            var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            byte[] data = buffer.ToArray();
            string hint = formatHint != null && formatHint.StartsWith(".") ? formatHint.Substring(1) : formatHint;

            fixed (byte* bytes = data)
                return TakeScene(Native.aiImportFileFromMemory(bytes, (uint)data.Length, (uint)postProcessFlags, hint));
        }

        static unsafe Scene TakeScene(Native.AiScene* native)
        {
            if (native == null)
                throw new AssimpException("Error importing file: " + Native.ErrorString());
            try
            {
                return Scene.FromNative(native);
            }
            finally
            {
                Native.aiReleaseImport(native);
            }
        }
    }

    public class AssimpException : Exception
    {
        public AssimpException(string message) : base(message) { }
    }
}
