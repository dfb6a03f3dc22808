/*
 * Encodes a blank 3×5 PNG with SkiaSharp and checks that LoadImageWrapper.LoadImage gives a
 * texture of the decoded width and height.
 */
using SkiaSharp;
using WorldBuilder.Misc;
using Xunit;

public class LoadImageWrapperTests
{
    [Fact]
    public void LoadImageTakesTheDecodedImagesSize()
    {
        using var bitmap = new SKBitmap(3, 5);
        byte[] png = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100).ToArray();

        var texture = LoadImageWrapper.LoadImage(png);

        Assert.Equal((3, 5), (texture.width, texture.height));
    }
}
