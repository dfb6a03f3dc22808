// Stand-in for the Unity engine's TextAsset (host program, not rebuilt): a text file shipped with the
// program, as Resources.Load hands it out.
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        internal TextAsset(string path)
        {
            m_Bytes = File.ReadAllBytes(path);
            name = Path.GetFileNameWithoutExtension(path);
        }

        public string text => Encoding.UTF8.GetString(m_Bytes);
    }
}
