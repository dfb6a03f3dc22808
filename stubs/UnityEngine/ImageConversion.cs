// Stand-in for the Unity engine's ImageConversion (host program, not rebuilt): encodes a texture's
// pixels for real through SkiaSharp.
using SkiaSharp;

namespace UnityEngine
{
    public static class ImageConversion
    {
        /// <summary>The texture as PNG bytes; a texture with no image loaded gives a blank one of its size.</summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            SKBitmap bitmap = tex.Bitmap ?? new SKBitmap(tex.width, tex.height);
            try
            {
                using SKData data = bitmap.Encode(SKEncodedImageFormat.Png, 100);
                return data.ToArray();
            }
            finally
            {
                if (bitmap != tex.Bitmap)
                    bitmap.Dispose();
            }
        }
    }
}
