namespace Cross_Platform.FenviFen.VPN.Interfaces;

/// <summary>
/// A window that a view model may close without knowing the view.
/// </summary>
public interface ICloseableWindow
{
    void Close();
}
