using System;
using SkiaSharp;
using UnityEngine;

namespace WorldBuilder.AssetManagment
{
    public static class ThumbnailCreator
    {
        #region Public Fields

        /// <summary>
        /// The longer side of an image thumbnail, in pixels.
        /// </summary>
        public const int THUMBNAIL_SIZE = 256;

        #endregion Public Fields

        #region Public Methods

        /// <summary>
        /// An image thumbnail: a copy of the texture scaled down, keeping its aspect ratio, until
        /// its longer side is THUMBNAIL_SIZE. A smaller texture keeps its size.
        /// </summary>
        public static Thumbnail CreateDownSizedThumbnailFromTexture(Texture2D texture)
        {
            float scale = Math.Min(1f, (float)THUMBNAIL_SIZE / Math.Max(texture.width, texture.height));
            int width = Math.Max(1, (int)Math.Round(texture.width * scale));
            int height = Math.Max(1, (int)Math.Round(texture.height * scale));

            using SKBitmap source = SKBitmap.Decode(texture.EncodeToPNG());
            using SKBitmap downSized = source.Resize(new SKImageInfo(width, height), new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear));
            using SKData png = downSized.Encode(SKEncodedImageFormat.Png, 100);

            var thumbnailTexture = new Texture2D(width, height);
            thumbnailTexture.LoadImage(png.ToArray());
            return new Thumbnail(Thumbnail.ThumbnailType.Image, thumbnailTexture);
        }

        #endregion Public Methods
    }
}
