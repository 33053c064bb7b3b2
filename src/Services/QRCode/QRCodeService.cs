using System;
using System.IO;
using System.Net.Http;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Shapes;
using Avalonia.Media.Imaging;
using Cross_Platform.FenviFen.VPN.Extensions;
using Cross_Platform.FenviFen.VPN.Services.Network;
using Newtonsoft.Json;
using Path = System.IO.Path;
using ZXing.QrCode;
using ZXing.ImageSharp;


namespace Cross_Platform.FenviFen.VPN.Services.QRCode
{
    public class QRCodeService
    {
        /// <summary>
        /// Returns the decoded text of a QR code in the image. It returns an empty string when the
        /// bytes are not a loadable image or no code is found.
        /// </summary>
        public string ReadQRCodeZXing(byte[] byteArray)
        {
            try
            {
                // Pixels are loaded as Rgba32 because the luminance source is built for that pixel
                // type.
                var image = new ImageSharpLuminanceSource<SixLabors.ImageSharp.PixelFormats.Rgba32>(SixLabors.ImageSharp.Image.Load<SixLabors.ImageSharp.PixelFormats.Rgba32>(byteArray));
                // Create a BinaryBitmap using the loaded image
                var bmap = new ZXing.BinaryBitmap(new ZXing.Common.HybridBinarizer(image));

                // Create a QRCodeReader and decode the barcode from the bitmap
                var reader = new QRCodeReader();
                var result = reader.decode(bmap);
                return result.Text;
            }
            catch (System.Exception)
            {
                // Handle exceptions if something goes wrong with decoding
                return "";
            }
        }
    }
}
