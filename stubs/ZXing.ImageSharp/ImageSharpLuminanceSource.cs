// Stand-in for ZXing.Net's ImageSharp bindings (ZXing.ImageSharp), which no registry here
// serves; ZXing.Net and ImageSharp themselves are real packages (see README).
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace ZXing.ImageSharp;

/// <summary>
/// A ZXing luminance source with one luminance byte a pixel, from the pixel's colour.
/// </summary>
public class ImageSharpLuminanceSource<TPixel> : BaseLuminanceSource where TPixel : unmanaged, IPixel<TPixel>
{
    public ImageSharpLuminanceSource(Image<TPixel> image) : base(image.Width, image.Height)
    {
        var rgba = default(Rgba32);
        for (int y = 0; y < image.Height; y++)
        {
            for (int x = 0; x < image.Width; x++)
            {
                image[x, y].ToRgba32(ref rgba);
                luminances[y * image.Width + x] = (byte)((RChannelWeight * rgba.R + GChannelWeight * rgba.G + BChannelWeight * rgba.B) >> ChannelWeight);
            }
        }
    }

    protected ImageSharpLuminanceSource(byte[] luminances, int width, int height) : base(luminances, width, height)
    {
    }

    protected override LuminanceSource CreateLuminanceSource(byte[] newLuminances, int width, int height)
    {
        return new ImageSharpLuminanceSource<TPixel>(newLuminances, width, height);
    }
}
