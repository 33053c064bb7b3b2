/*
 * Shows a title and an editable text field prefilled with a value, and hands the edited text to
 * InputText subscribers on Apply. Set TitleWindow and TextValue before the window opens.
 */
using System;
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Cross_Platform.FenviFen.VPN.Views;

public partial class MessageView : Window
{
    public MessageView()
    {
        InitializeComponent();
    }

    public string? TitleWindow { get; set; }
    public string? TextValue { get; set; }
    public event Action<string>? InputText;

    private void CancelButton_OnClick(object? sender, RoutedEventArgs e)
    {
        Close();
    }

    private void ApplyButton_OnClick(object? sender, RoutedEventArgs e)
    {
        // Apply does not close the window; closing is left to the subscriber.
        InputText?.Invoke(InputTextBox.Text!);
    }

    /// <summary>
    /// The properties are copied into the controls only at this point, so changes made after
    /// opening are not shown.
    /// </summary>
    private void Window_Opened(object? sender, EventArgs e)
    {
        TitleLabel.Content = TitleWindow;
        InputTextBox.Tag = TextValue;
        InputTextBox.Text = TextValue;
    }
}
