/*
 * Clicks each page button of the main window in turn. After each click, the one content control
 * must show that page's view, and the clicked button must be the only one checked.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.VisualTree;
using Cross_Platform.FenviFen.VPN.Views;

namespace Cross_Platform.FenviFen.VPN.Tests;

public class NavigationTests
{
    [AvaloniaFact]
    public void EachPageButtonShowsItsPageAndChecksItselfAlone()
    {
        var (window, _) = TestApp.ShowMainWindow();
        Assert.Single(window.GetVisualDescendants().OfType<HomeView>());

        // Home comes last, so the loop also checks returning from another page.
        var pages = new (string Button, Type View)[]
        {
            ("Settings", typeof(SettingsView)), ("About", typeof(AboutView)),
            ("Support", typeof(SupportView)), ("Home", typeof(HomeView)),
        };
        foreach (var (button, view) in pages)
        {
            // Keeps only radio buttons whose nearest ContentControl ancestor is the main window,
            // which leaves out buttons inside the page views.
            var radioButtons = window.GetVisualDescendants().OfType<RadioButton>()
                .Where(radio => radio.FindAncestorOfType<ContentControl>() is MainWindow).ToList();
            TestApp.Click(window, radioButtons.Single(radio => (string)radio.Content! == button));

            var content = window.GetVisualDescendants().OfType<UserControl>().Single();
            Assert.IsType(view, content);
            Assert.Equal(new[] { button }, radioButtons.Where(radio => radio.IsChecked == true).Select(radio => (string)radio.Content!));
        }
    }
}
