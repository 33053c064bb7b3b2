// Stand-in for the models of XRay.Net, the outside library that drives the Xray core; no
// registry here serves it. Only the members the project uses are here (see README).
namespace XRay.Net.Models;

public enum Mode
{
    Proxy,
    Tun
}

public class NetworkSettings
{
    public int TunPort { get; set; } = 10802;
    public string TunIp { get; set; } = "10.0.135.10";
    public int ProxyPort { get; set; } = 10801;
    public string Dns { get; set; } = "8.8.8.8";
    public bool IsUdpEnable { get; set; }
    public Mode Mode { get; set; } = Mode.Proxy;
}

public class InfoProfile
{
    public bool IsLoad { get; set; }
    public string Name { get; set; }
}
