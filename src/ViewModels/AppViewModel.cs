/*
 * Exposes a command that minimizes the application's main window.
 */
namespace Cross_Platform.FenviFen.VPN.ViewModels;

public class AppViewModel : ViewModelBase
{
    #region Properties

    public Helpers.Command MinimizedCommand { get; set; }

    #endregion

    #region Constructor

    public AppViewModel()
    {
        MinimizedCommand = new Helpers.Command(Minimized);
    }

    #endregion

    #region Private Methods

    private void Minimized()
    {
        // If no main window is found, the command does nothing.
        var window = GetMainWindow();
        if (window is not null)
            window.WindowState = Avalonia.Controls.WindowState.Minimized;
    }
    #endregion
}
