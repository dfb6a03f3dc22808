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

    public class Material : Object { }
}
