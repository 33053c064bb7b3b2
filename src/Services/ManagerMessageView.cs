/*
 * Asks the user for one text value through a MessageView dialog. The constructor builds the view
 * with its title and starting text and subscribes to its input. MessageShowDialog opens the view
 * as a dialog over the desktop main window. When the user submits, the view is closed and the
 * entered text is then raised through TextValue.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Cross_Platform.FenviFen.VPN.Views;
using System;

namespace Cross_Platform.FenviFen.VPN.Services
{
    public class ManagerMessageView
    {
        public event Action<string> TextValue;
        
        private readonly MessageView _messageView;
        
        public ManagerMessageView(string title, string textValue)
        {
            _messageView = new MessageView
            {
                TitleWindow = title,
                TextValue = textValue,
            };
            _messageView.InputText += WindowOnInputText;
        }
        
        public void MessageShowDialog()
        {
            // Without a classic desktop lifetime or a main window, nothing is shown and TextValue
            // never fires.
            if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime applicationLifetime)
            {
                Window window = applicationLifetime.MainWindow;
                if (window != null)
                {
                    _messageView.ShowDialog(window);
                }
            }
        }
        
        private void WindowOnInputText(string textValue)
        {
            _messageView.Close();
            TextValue?.Invoke(textValue);
        }
    }
}
