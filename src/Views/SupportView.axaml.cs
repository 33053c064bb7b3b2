/*
 * Avalonia user control whose constructor just loads its layout from the paired markup file.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.VisualTree;

namespace Cross_Platform.FenviFen.VPN.Views
{
    public partial class SupportView : UserControl
    {

        public SupportView()
        {
            // Builds the controls declared in the matching XAML markup.
            this.InitializeComponent();
        }





    }





}
