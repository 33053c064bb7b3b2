/*
 * Hides the window rather than minimizing or closing it, sends the close control to the view
 * model's exit command, and lets a pointer press drag the window.
 */
using System;
using System.ComponentModel;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Cross_Platform.FenviFen.VPN.ViewModels;

namespace Cross_Platform.FenviFen.VPN.Views
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Last window state other than Minimized, recorded on each state change.
        /// </summary>
        private WindowState _prevState;

        public MainWindow()
        {
            InitializeComponent();
            Closing += Window_Closing;
            // Only changes to WindowStateProperty are passed on from the general PropertyChanged
            // event.
            PropertyChanged += (sender, e) =>
            {
                if (e.Property == WindowStateProperty)
                    MainWindow_StateChanged(sender, e);
            };
        }

        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            // A minimized window is hidden instead.
            if (WindowState == WindowState.Minimized)
                Hide();
            else
                _prevState = WindowState;
        }

        /// <summary>
        /// Does nothing when DataContext is not a MainWindowViewModel.
        /// </summary>
        private void CloseWindow(object sender, RoutedEventArgs eventArgs)
        {
            (DataContext as MainWindowViewModel)?.ExitCommand.Execute(null);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling makes a close from the window manager only hide the window; Quit ends
            // the program through the lifetime, which a cancel does not stop.
            e.Cancel = true;
            Hide();
        }


        private void Window_MouseDown(object sender, PointerPressedEventArgs args)
        {
            // Moves the window with the pressed pointer until it is released.
            BeginMoveDrag(args);
        }
    }
}
