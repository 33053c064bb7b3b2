using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Cross_Platform.FenviFen.VPN.Services;

namespace Cross_Platform.FenviFen.VPN.ViewModels;

/// <summary>
/// Base of every view model: change notification and the window, browser and message helpers
/// the pages share.
/// </summary>
public class ViewModelBase : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
            return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }

    /// <summary>
    /// The desktop lifetime's main window, or null outside a desktop lifetime.
    /// </summary>
    protected static Window GetMainWindow()
    {
        return (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;
    }

    /// <summary>
    /// Hands the link to the desktop's browser or mail program.
    /// </summary>
    protected void OpenWebSite(string url)
    {
        Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
    }

    protected void MessageShow(string title, string text)
    {
        new ManagerMessageView(title, text).MessageShowDialog();
    }
}
