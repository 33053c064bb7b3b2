/*
 * Checks the settings page through real clicks and typing. A proxy port entered in the input
 * dialog must be shown and saved. Text that is not a number must change neither port. Turning on
 * TUN must be undone with a "Not supported" message, and Proxy mode must be kept.
 */
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Cross_Platform.FenviFen.VPN.IoC;
using Cross_Platform.FenviFen.VPN.Views;
using XRay.Net.Models;
using XRay.Net.Services;

namespace Cross_Platform.FenviFen.VPN.Tests;

public class SettingsTests
{
    /// <summary>
    /// Switches the shell to the settings page and runs the queued UI jobs, so that SettingsView is
    /// in the visual tree before it is searched.
    /// </summary>
    private static (MainWindow, SettingsView) ShowSettings()
    {
        var (window, shell) = TestApp.ShowMainWindow();
        shell.SettingsViewCommand.Execute(null);
        Dispatcher.UIThread.RunJobs();
        return (window, window.GetVisualDescendants().OfType<SettingsView>().Single());
    }

    /// <summary>
    /// Selecting all first makes the typed text replace the shown value instead of being added to
    /// it.
    /// </summary>
    private static void TypeAndApply(MessageView dialog, string text)
    {
        var box = dialog.FindControl<TextBox>("InputTextBox")!;
        box.Focus();
        box.SelectAll();
        dialog.KeyTextInput(text);
        TestApp.Click(dialog, dialog.GetVisualDescendants().OfType<Button>().Single(button => (string)button.Content! == "Apply"));
    }

    [AvaloniaFact]
    public void ProxyPortTypedIntoTheDialogIsShownAndStored()
    {
        var (window, settingsView) = ShowSettings();
        TestApp.Click(window, settingsView.GetVisualDescendants().OfType<RadioButton>().Single(radio => (string)radio.Content! == "Proxy Port"));

        // Clicking a setting opens one input dialog owned by the main window, filled with the
        // stored value; 10801 is the default ProxyPort.
        var dialog = window.OwnedWindows.OfType<MessageView>().Single();
        var box = dialog.FindControl<TextBox>("InputTextBox")!;
        Assert.Equal(("Proxy Port", "10801"), (dialog.TitleWindow, box.Text));
        TypeAndApply(dialog, "20801");

        Assert.False(dialog.IsVisible);
        Assert.Contains(settingsView.GetVisualDescendants().OfType<Label>(), label => label.Content as string == "20801");
        // Reads back from Configs/settings.json, so the port must have been saved and not only
        // shown.
        Assert.Equal(20801, Locator.Resolve<XRaySettingsService>().GetNetworkSettings().ProxyPort);
    }

    [AvaloniaFact]
    public void PortThatIsNotANumberIsNeitherShownNorStored()
    {
        var (window, settingsView) = ShowSettings();
        // Taken before typing, so both ports can be compared after the two rejected entries.
        var before = Locator.Resolve<XRaySettingsService>().GetNetworkSettings();
        foreach (var setting in new[] { "TUN Port", "Proxy Port" })
        {
            TestApp.Click(window, settingsView.GetVisualDescendants().OfType<RadioButton>().Single(radio => (string)radio.Content! == setting));
            TypeAndApply(window.OwnedWindows.OfType<MessageView>().Single(), "port");
        }

        var after = Locator.Resolve<XRaySettingsService>().GetNetworkSettings();
        Assert.Equal((before.TunPort, before.ProxyPort), (after.TunPort, after.ProxyPort));
        Assert.DoesNotContain(settingsView.GetVisualDescendants().OfType<Label>(), label => label.Content as string == "port");
    }

    [AvaloniaFact]
    public void TunToggleOffWindowsIsUndoneWithAMessageAndNotStored()
    {
        var (window, settingsView) = ShowSettings();
        // The first check box on the page is taken as the TUN toggle.
        var tun = settingsView.GetVisualDescendants().OfType<CheckBox>().First();

        TestApp.Click(window, tun);

        Assert.False(tun.IsChecked);
        Assert.Equal("Not supported", window.OwnedWindows.OfType<MessageView>().Single().TitleWindow);
        // Mode stays Proxy, the NetworkSettings default.
        Assert.Equal(Mode.Proxy, Locator.Resolve<XRaySettingsService>().GetNetworkSettings().Mode);
    }
}
