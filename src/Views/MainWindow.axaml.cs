using System;
using System.ComponentModel;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace Cross_Platform.FenviFen.VPN.Views
{
    public partial class MainWindow : Window
    {
        private WindowState _prevState;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            // Minimizing hides the window; any other state is kept as the last visible one.
            if (WindowState == WindowState.Minimized)
                Hide();
            else
                _prevState = WindowState;
        }

        private void CloseWindow(object sender, RoutedEventArgs eventArgs)
        {
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling makes every Close, including Quit, only hide the window; the process
            // keeps running.
            e.Cancel = true;
            Hide();
        }


        private void Window_MouseDown(object sender, PointerPressedEventArgs args)
        {
            // With no system title bar, dragging starts from this press.
            BeginMoveDrag(args);
        }
    }
}
