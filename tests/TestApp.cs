using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Threading;
using Cross_Platform.FenviFen.VPN.Tests;
using Cross_Platform.FenviFen.VPN.ViewModels;
using Cross_Platform.FenviFen.VPN.Views;

[assembly: AvaloniaTestApplication(typeof(TestApp))]
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cross_Platform.FenviFen.VPN.Tests;

/// <summary>
/// Starts the real App headless, under a desktop lifetime as Program gives it, in a fresh working
/// directory, so its Configs/ is the tests' own, with the public IP service pointed at a closed
/// local port.
/// </summary>
public static class TestApp
{
    public static AppBuilder BuildAvaloniaApp()
    {
        var workDir = Directory.CreateTempSubdirectory("fenvifen-tests-");
        Directory.SetCurrentDirectory(workDir.FullName);
        Environment.SetEnvironmentVariable("PUBLIC_IP_URL", "http://127.0.0.1:9/");
        return AppBuilder.Configure<DesktopApp>().UseSkia().UseHeadless(new AvaloniaHeadlessPlatformOptions { UseHeadlessDrawing = false });
    }

    /// <summary>
    /// The App's own main window, shown, and its view model.
    /// </summary>
    public static (MainWindow, MainWindowViewModel) ShowMainWindow()
    {
        var window = (MainWindow)((IClassicDesktopStyleApplicationLifetime)Application.Current!.ApplicationLifetime!).MainWindow!;
        window.Show();
        Dispatcher.UIThread.RunJobs();
        return (window, (MainWindowViewModel)window.DataContext!);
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

    /// <summary>
    /// The App with the desktop lifetime that Program's start gives it; Avalonia takes a lifetime
    /// only before the App registers its services.
    /// </summary>
    public class DesktopApp : App
    {
        public override void RegisterServices()
        {
            ApplicationLifetime = new ClassicDesktopStyleApplicationLifetime { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            base.RegisterServices();
        }
    }
}
