/*
 * Avalonia user control whose constructor builds its UI from paired markup.
 */
using Avalonia.Controls;
namespace Cross_Platform.FenviFen.VPN.Views;

public partial class HomeView : UserControl
{
    public HomeView()
    {
        // Skipping this call leaves the control empty of its declared children.
        this.InitializeComponent();
    }
}
