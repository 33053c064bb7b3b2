/*
 * Checks profile import. A QR code rendered to PNG must decode back to its link, while other bytes
 * give an empty string. In the load dialog, Apply must store a vless link and close. Any other
 * scheme must keep the earlier profile, keep the dialog open and show an error.
 */
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Cross_Platform.FenviFen.VPN.IoC;
using Cross_Platform.FenviFen.VPN.Services;
using Cross_Platform.FenviFen.VPN.Services.QRCode;
using Cross_Platform.FenviFen.VPN.ViewModels;
using Cross_Platform.FenviFen.VPN.Views;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using ZXing;
using ZXing.QrCode;

namespace Cross_Platform.FenviFen.VPN.Tests;

public class ImportTests
{
    [Fact]
    public void QrCodeImageDecodesToItsLinkAndOtherBytesToNothing()
    {
        const string link = "vless://id@127.0.0.1:8443?type=tcp#QR%20Profile";
        // Each true module of the 200 by 200 matrix is painted black and each false one white,
        // giving an image ZXing can read back.
        var matrix = new QRCodeWriter().encode(link, BarcodeFormat.QR_CODE, 200, 200);
        using var image = new Image<Rgba32>(matrix.Width, matrix.Height);
        for (int y = 0; y < matrix.Height; y++)
            for (int x = 0; x < matrix.Width; x++)
                image[x, y] = matrix[x, y] ? Color.Black : Color.White;
        using var png = new MemoryStream();
        image.SaveAsPng(png);

        var service = Locator.Resolve<QRCodeService>();
        Assert.Equal(link, service.ReadQRCodeZXing(png.ToArray()));
        // Bytes that are not an image must give an empty string rather than an exception.
        Assert.Equal("", service.ReadQRCodeZXing("not an image"u8.ToArray()));
    }

    [AvaloniaFact]
    public void ApplySavesAValidLinkAndClosesButKeepsAnInvalidOneOpen()
    {
        var (window, shell) = TestApp.ShowMainWindow();
        var view = new LoadConfigView();
        view.Show();
        var loadConfig = (LoadConfigViewModel)view.DataContext!;

        loadConfig.UrlData = "vless://id@127.0.0.1:8443#My%20Server";
        // Apply is given the view itself, which it closes when the link loads; RunJobs lets the
        // queued UI work finish before the checks.
        loadConfig.ApplyCommand.Execute(view);
        Dispatcher.UIThread.RunJobs();
        Assert.Equal("My Server", shell.HomeVm.NameProfile);
        Assert.Equal("My Server", Locator.Resolve<ProfileService>().GetProfile().Name);
        Assert.False(view.IsVisible);

        view = new LoadConfigView();
        view.Show();
        loadConfig = (LoadConfigViewModel)view.DataContext!;
        // An https link fails the vless check in LoadUrlConfig, so nothing is stored and "My
        // Server" stays.
        loadConfig.UrlData = "https://127.0.0.1:8443#Other";
        loadConfig.ApplyCommand.Execute(view);
        Dispatcher.UIThread.RunJobs();
        Assert.Equal("My Server", Locator.Resolve<ProfileService>().GetProfile().Name);
        Assert.True(view.IsVisible);
        // The error message opens as a window owned by the main window.
        Assert.Equal("Error configuration", window.OwnedWindows.OfType<MessageView>().Single().TitleWindow);
    }
}
