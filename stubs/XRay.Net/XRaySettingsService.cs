// Stand-in for XRay.Net's settings service, from the outside library that drives the Xray core;
// no registry here serves it (see README). It keeps the network settings and the imported
// server in Configs/ under the working directory.
using Newtonsoft.Json;
using XRay.Net.Models;

namespace XRay.Net.Services;

public class XRaySettingsService
{
    internal const string ConfigsFolder = "Configs";
    internal static readonly string SettingsFile = Path.Combine(ConfigsFolder, "settings.json");
    internal static readonly string ServerFile = Path.Combine(ConfigsFolder, "server.json");

    public XRaySettingsService()
    {
        Directory.CreateDirectory(ConfigsFolder);
        if (!File.Exists(SettingsFile))
            Save(new NetworkSettings());
    }

    public NetworkSettings GetNetworkSettings()
    {
        return JsonConvert.DeserializeObject<NetworkSettings>(File.ReadAllText(SettingsFile));
    }

    public void UpdateMode(Mode mode) => Update(settings => settings.Mode = mode);

    public void UpdateTun(string ip, int port, bool udp) => Update(settings =>
    {
        settings.TunIp = ip;
        settings.TunPort = port;
        settings.IsUdpEnable = udp;
    });

    public void UpdateProxyPort(int port) => Update(settings => settings.ProxyPort = port);

    public void UpdateDns(string dns) => Update(settings => settings.Dns = dns);

    /// <summary>
    /// Accepts a link vless://id@host:port?params#name and stores its server for XRayService.
    /// Anything else is refused and nothing is stored.
    /// </summary>
    public InfoProfile LoadUrlConfig(string url)
    {
        if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || uri.Scheme != "vless"
            || uri.UserInfo == "" || uri.Host == "" || uri.Port < 0)
            return new InfoProfile();

        var server = new ServerConfig { Host = uri.Host, Port = uri.Port, Id = Uri.UnescapeDataString(uri.UserInfo) };
        File.WriteAllText(ServerFile, JsonConvert.SerializeObject(server));

        var name = Uri.UnescapeDataString(uri.Fragment.TrimStart('#'));
        return new InfoProfile { IsLoad = true, Name = name == "" ? uri.Host : name };
    }

    internal static ServerConfig ReadServer()
    {
        return File.Exists(ServerFile) ? JsonConvert.DeserializeObject<ServerConfig>(File.ReadAllText(ServerFile)) : null;
    }

    private void Update(Action<NetworkSettings> change)
    {
        var settings = GetNetworkSettings();
        change(settings);
        Save(settings);
    }

    private static void Save(NetworkSettings settings)
    {
        File.WriteAllText(SettingsFile, JsonConvert.SerializeObject(settings, Formatting.Indented));
    }
}

internal class ServerConfig
{
    public string Host { get; set; }
    public int Port { get; set; }
    public string Id { get; set; }
}
