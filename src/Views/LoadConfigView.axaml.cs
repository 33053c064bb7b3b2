/*
 * Avalonia window whose markup content is built on construction, and which a pointer press lets
 * the user drag around.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Cross_Platform.FenviFen.VPN.Interfaces;
using Cross_Platform.FenviFen.VPN.ViewModels;

namespace Cross_Platform.FenviFen.VPN.Views;

public partial class LoadConfigView: Window, ICloseableWindow
{
    public LoadConfigView()
    {
        InitializeComponent();
    }

    private void Window_MouseDown(object? sender,PointerPressedEventArgs args)
    {
        // The press event is passed on so the windowing system moves the window with the pointer.
        BeginMoveDrag(args);
    }
}
