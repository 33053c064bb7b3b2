/*
 * Checks the home page and the network monitor. Connecting and disconnecting go through the
 * shell's command, with a local TCP listener as the server. Connecting with no stored server must
 * change nothing. The monitor must publish speed figures, then "- KBps" after it stops, and stay
 * quiet for a while after a restart. The public IP must come from the address in PUBLIC_IP_URL, or
 * fall back to 0.0.0.0.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Avalonia.Headless.XUnit;
using Cross_Platform.FenviFen.VPN.IoC;
using Cross_Platform.FenviFen.VPN.Models;
using Cross_Platform.FenviFen.VPN.Services.Network;
using Cross_Platform.FenviFen.VPN.ViewModels;
using XRay.Net.Services;

namespace Cross_Platform.FenviFen.VPN.Tests;

public class HomeTests
{
    [AvaloniaFact]
    public void ConnectThenDisconnectSwitchesStateServerAndShellFlags()
    {
        // Port 0 lets the system pick a free port, and the listener must already be accepting so
        // that the ping, a real TCP connect, can succeed.
        var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        var port = ((IPEndPoint)server.LocalEndpoint).Port;
        // Stores the server in Configs/server.json; without it XRayService.Start returns false and
        // connecting would switch nothing.
        Assert.True(Locator.Resolve<XRaySettingsService>().LoadUrlConfig($"vless://id@127.0.0.1:{port}#Local").IsLoad);
        var (_, shell) = TestApp.ShowMainWindow();
        var home = shell.HomeVm;

        // The first run of the command connects; the home page's pair of flags and the shell's
        // pair must flip together.
        shell.ChangeStateCommand.Execute(null);
        Assert.Equal((true, false, true, false), (home.ConnectionState, home.DisconnectionState, shell.ConnectionState, shell.DisconnectionState));
        Assert.Equal("Click to disconnection", home.StateConnection);
        Assert.Equal("127.0.0.1", home.ServerIP);
        Assert.Matches(@"^\d+ ms$", home.Ping);

        shell.ChangeStateCommand.Execute(null);
        server.Stop();
        Assert.Equal((false, true, false, true), (home.ConnectionState, home.DisconnectionState, shell.ConnectionState, shell.DisconnectionState));
        Assert.Equal("Click to connection", home.StateConnection);
        Assert.Equal(("0.0.0.0", "- ms"), (home.ServerIP, home.Ping));
    }

    [AvaloniaFact]
    public void ConnectWithNoProfileSwitchesNothing()
    {
        // With no stored server XRayService.Start returns false, so the toggle must leave the page
        // disconnected and the service not connected.
        File.Delete("Configs/server.json");
        var home = new HomeViewModel();

        home.ChangeStateConnection(null);

        Assert.Equal((false, true), (home.ConnectionState, home.DisconnectionState));
        Assert.Equal("Click to connection", home.StateConnection);
        Assert.False(Locator.Resolve<XRayService>().IsConnected());
    }

    [Fact]
    public void MonitoringBringsFiguresThenPlaceholdersThenStartsAfresh()
    {
        // A new monitor rather than the registered one, so its events reach only this test.
        var monitoring = new MonitoringNetworksService();
        var figures = new TaskCompletionSource<NetworkInfo>();
        // TrySetResult keeps only the first event; later ones are ignored.
        monitoring.NetworkInfo += info => figures.TrySetResult(info);

        monitoring.StartMonitorService();
        Assert.True(figures.Task.Wait(5000));
        // Matches what ConvertByteSpeed prints with unit Bps: a number with at most two decimals,
        // a space, then an optional prefix.
        var speed = new Regex(@"^\d+(\.\d{1,2})? [KMGT]?Bps$");
        Assert.All(new[] { figures.Task.Result.CurrentDownload, figures.Task.Result.TotalUpload }, text => Assert.Matches(speed, text));

        var placeholders = new TaskCompletionSource<NetworkInfo>();
        // A new source is needed because the first one already holds its result; the earlier
        // handlers stay attached.
        monitoring.NetworkInfo += info => placeholders.TrySetResult(info);
        monitoring.StopMonitorService();
        Assert.True(placeholders.Task.Wait(5000));
        Assert.Equal("- KBps", placeholders.Task.Result.CurrentDownload);
        Assert.Equal("- KBps", placeholders.Task.Result.TotalUpload);

        // Started again, it publishes nothing until it has chosen the adapter and its new baseline.
        var restarted = new TaskCompletionSource<NetworkInfo>();
        monitoring.NetworkInfo += info => restarted.TrySetResult(info);
        monitoring.StartMonitorService();
        // No event may arrive in the first half-second, but one must arrive within five seconds.
        Assert.False(restarted.Task.Wait(500));
        Assert.True(restarted.Task.Wait(5000));
        monitoring.StopMonitorService();
    }

    [Fact]
    public void PublicIpComesFromTheSetServiceOrFallsBack()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var answer = Task.Run(() =>
        {
            using var client = listener.AcceptTcpClient();
            var stream = client.GetStream();
            stream.ReadExactly(new byte[16]);
            stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 9\r\nConnection: close\r\n\r\n127.0.0.1"));
        });
        var previous = Environment.GetEnvironmentVariable("PUBLIC_IP_URL");
        try
        {
            Environment.SetEnvironmentVariable("PUBLIC_IP_URL", $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/");
            // The service is built after the variable is set and must return the body of the
            // reply.
            Assert.Equal("127.0.0.1", new MonitoringNetworksService().GetPublicIP());
            answer.Wait();
            listener.Stop();
            Assert.Equal("0.0.0.0", new MonitoringNetworksService().GetPublicIP());
        }
        finally
        {
            // Restores the closed local port that TestApp set, so the other tests are unaffected.
            Environment.SetEnvironmentVariable("PUBLIC_IP_URL", previous);
        }
    }
}
