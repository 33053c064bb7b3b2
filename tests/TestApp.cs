using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Threading;
using Cross_Platform.FenviFen.VPN.Tests;

[assembly: AvaloniaTestApplication(typeof(TestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cross_Platform.FenviFen.VPN.Tests;

/// <summary>
/// Starts the real App headless in a fresh working directory, so its Configs/ is the tests' own,
/// with the public IP service pointed at a closed local port.
/// </summary>
public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp()
    {
        var workDir = Directory.CreateTempSubdirectory("fenvifen-tests-");
        Directory.SetCurrentDirectory(workDir.FullName);
        Environment.SetEnvironmentVariable("PUBLIC_IP_URL", "http://127.0.0.1:9/");
        return AppBuilder.Configure<App>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
    }

    /// <summary>
    /// A left click in the middle of the control, as the user makes it.
    /// </summary>
    public static void Click(Window window, Control control)
    {
        var point = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window)!.Value;
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
    }
}
