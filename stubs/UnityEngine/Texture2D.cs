// Stand-in for the Unity engine's textures (host program, not rebuilt): images are decoded for real
// through SkiaSharp; nothing is drawn.
using SkiaSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        SKBitmap m_Bitmap;

        /// <summary>The decoded image; null until an image is loaded.</summary>
        internal SKBitmap Bitmap => m_Bitmap;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Decodes PNG or JPG bytes and takes the image's size; false for bytes that are no image.</summary>
        public bool LoadImage(byte[] data)
        {
            SKBitmap bitmap = data == null ? null : SKBitmap.Decode(data);
            if (bitmap == null)
                return false;
            m_Bitmap?.Dispose();
            m_Bitmap = bitmap;
            width = bitmap.Width;
            height = bitmap.Height;
            return true;
        }
    }

    /// <summary>A shader by name; nothing is compiled or drawn.</summary>
    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>A material's shader, colour and float properties, kept as values.</summary>
    public class Material : Object
    {
        readonly System.Collections.Generic.Dictionary<string, float> m_Floats = new System.Collections.Generic.Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;

        public float GetFloat(string name) => m_Floats.TryGetValue(name, out float value) ? value : 0f;
        public void SetFloat(string name, float value) => m_Floats[name] = value;
    }
}
