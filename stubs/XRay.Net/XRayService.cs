// Plain stand-in for XRay.Net's XRayService, which runs the Xray core, a host program that is
// not rebuilt here (see README). It opens no tunnel: "connected" means a server was imported
// and Start was called; the ping is a real TCP connection to that server.
using System.Diagnostics;
using System.Net.Sockets;

namespace XRay.Net.Services;

public class XRayService
{
    private bool _connected;

    /// <summary>
    /// What the flag selects is not known from its one caller, which passes false; it is ignored.
    /// </summary>
    public bool Start(bool flag)
    {
        _connected = XRaySettingsService.ReadServer() != null;
        return _connected;
    }

    public bool Stop()
    {
        _connected = false;
        return true;
    }

    public bool IsConnected() => _connected;

    public (string, int) GetServerInfo()
    {
        var server = XRaySettingsService.ReadServer();
        return server == null ? default : (server.Host, server.Port);
    }

    /// <summary>
    /// Milliseconds a TCP connection to the stored server took, or -1 when none is stored or
    /// the connection fails.
    /// </summary>
    public long TestConnection()
    {
        var server = XRaySettingsService.ReadServer();
        if (server == null)
            return -1;
        try
        {
            using var client = new TcpClient();
            var watch = Stopwatch.StartNew();
            return client.ConnectAsync(server.Host, server.Port).Wait(5000) ? watch.ElapsedMilliseconds : -1;
        }
        catch (AggregateException)
        {
            return -1;
        }
    }
}
