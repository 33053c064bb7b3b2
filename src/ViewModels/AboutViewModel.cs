/*
 * Builds the version text for the about screen from the running assembly's version, and exposes a
 * command that passes a string argument to OpenWebSite.
 */
using System.Reflection;
using Cross_Platform.FenviFen.VPN.Helpers;

namespace Cross_Platform.FenviFen.VPN.ViewModels;

public class AboutViewModel : ViewModelBase
{
    #region Propertys
    public string _version;
    public string Version
    {
        get => _version;
        set => SetProperty(ref _version, value);
    }
    public CommandType<string> WebSiteCommand { get; set; }
    #endregion

    #region Constructor
    public AboutViewModel()
    {
        // Uses 1.0.0 when the assembly carries no version.
        var version = Assembly.GetExecutingAssembly().GetName().Version ?? new Version("1.0.0");
        Version = $"{version.Major}.{version.Minor}.{version.Build}";
        
        WebSiteCommand = new CommandType<string>(OpenWebSite);
    }
    #endregion
}
