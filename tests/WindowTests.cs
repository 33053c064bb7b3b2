/*
 * Checks window behaviour. Closing the main window must hide it without raising Closed. A page
 * item in the tray menu must bring the hidden window back on that page, with Connect offered. The
 * Donate button must hand its link to the system opener while the Home page stays shown.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Cross_Platform.FenviFen.VPN.Views;

namespace Cross_Platform.FenviFen.VPN.Tests;

public class WindowTests
{
    [AvaloniaFact]
    public void WindowManagerCloseOnlyHidesTheWindow()
    {
        var (window, _) = TestApp.ShowMainWindow();
        var closed = false;
        // Closed is raised only when the window truly closes, so if it stays false the close only
        // hid the window.
        window.Closed += (_, _) => closed = true;

        window.Close();
        Dispatcher.UIThread.RunJobs();

        Assert.False(window.IsVisible);
        Assert.False(closed);
    }

    [AvaloniaFact]
    public void TrayMenuShowsTheHiddenWindowOnItsPageAndOffersConnect()
    {
        var (window, shell) = TestApp.ShowMainWindow();
        // Starts minimized, so finding the window visible and Normal afterwards shows that the
        // tray item restored it.
        shell.MinimizedCommand.Execute(null);
        var items = TrayIcon.GetIcons(Application.Current!)!.Single().Menu!.Items.OfType<NativeMenuItem>().ToList();

        items.Single(item => item.Header == "Settings").Command!.Execute(null);
        Dispatcher.UIThread.RunJobs();

        Assert.Equal((true, WindowState.Normal), (window.IsVisible, window.WindowState));
        Assert.Single(window.GetVisualDescendants().OfType<SettingsView>());
        // Nothing is connected here, so Connect must be shown and Disconnect hidden.
        Assert.Equal((true, false), (items.Single(item => item.Header == "Connect").IsVisible, items.Single(item => item.Header == "Disconnect").IsVisible));
    }

    [AvaloniaFact]
    public void DonateHandsItsLinkToTheSystemOpenerAndKeepsThePage()
    {
        var bin = Directory.CreateTempSubdirectory("fenvifen-opener-");
        var log = Path.Combine(bin.FullName, "opened");
        var opener = Path.Combine(bin.FullName, "xdg-open");
        // A shell script named xdg-open, placed first on PATH, writes its first argument to a
        // file, so the link handed to the desktop opener can be read back without opening a
        // browser.
        File.WriteAllText(opener, $"#!/bin/sh\necho \"$1\" > {log}\n");
        File.SetUnixFileMode(opener, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        var path = Environment.GetEnvironmentVariable("PATH");
        Environment.SetEnvironmentVariable("PATH", bin.FullName + ":" + path);
        try
        {
            var (window, shell) = TestApp.ShowMainWindow();
            var donate = window.GetVisualDescendants().OfType<RadioButton>().Single(radio => (string)radio.Content! == "Donate");
            TestApp.Click(window, donate);

            // The opener runs as a separate process, so the test checks for the file up to 50
            // times, 100 ms apart, about five seconds in all.
            for (int i = 0; i < 50 && !File.Exists(log); i++)
                Thread.Sleep(100);
            Assert.Equal("https://buy.stripe.com/DONATION_LINK_ID\n", File.ReadAllText(log));
            // Donate becomes checked while Home stays the page that is shown.
            Assert.Equal((true, false), (shell.IsDonate, shell.IsHomeVm));
            Assert.Single(window.GetVisualDescendants().OfType<HomeView>());
        }
        finally
        {
            // Restores PATH so later tests find the real programs.
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }
}
