/*
 * Loads the XAML, then puts one instance of each service into the Locator before any window or
 * view model is built, so that later lookups find them. Under a desktop lifetime it builds one
 * MainWindowViewModel and shares it between the main window and the application.
 */
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Markup.Xaml;
using Cross_Platform.FenviFen.VPN.IoC;
using Cross_Platform.FenviFen.VPN.Services;
using Cross_Platform.FenviFen.VPN.Services.Network;
using Cross_Platform.FenviFen.VPN.Services.QRCode;
using Cross_Platform.FenviFen.VPN.ViewModels;
using Cross_Platform.FenviFen.VPN.Views;
using XRay.Net.Services;

namespace Cross_Platform.FenviFen.VPN;

public partial class App : Application
{
    public override void Initialize()
    {
        AvaloniaXamlLoader.Load(this);
    }

    public override void OnFrameworkInitializationCompleted()
    {
        // Register keys each instance by its static type, so every later Resolve of that type
        // returns this same instance; registering a type again would replace it.
        Locator.Register(new XRayService());
        Locator.Register(new XRaySettingsService());
        Locator.Register(new ProfileService());
        Locator.Register(new MonitoringNetworksService());
        Locator.Register(new QRCodeService());

        // Outside a desktop lifetime only the services exist, and no window is created.
        if (ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            var mainWindowViewModel = new MainWindowViewModel();
            desktop.MainWindow = new MainWindow { DataContext = mainWindowViewModel };
            // The tray menu binds to the same view model as the window.
            DataContext = mainWindowViewModel;
        }

        base.OnFrameworkInitializationCompleted();
    }
}
