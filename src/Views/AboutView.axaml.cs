/*
 * Avalonia user control whose constructor loads its layout from the paired XAML markup.
 */
using Avalonia.Controls;

namespace Cross_Platform.FenviFen.VPN.Views
{
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            InitializeComponent();
        }
    }
}
