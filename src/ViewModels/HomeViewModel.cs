/*
 * Drives the connection screen. A toggle command starts or stops the XRay service, and bound
 * string properties show the server IP, ping and traffic figures. The monitoring service pushes
 * traffic figures through its NetworkInfo event. After each start or stop, the connected and
 * disconnected flags are re-read from the XRay service. All services are resolved from the Locator
 * in the constructor, so they must be registered before this view model is created.
 */
using Cross_Platform.FenviFen.VPN.Helpers;
using Cross_Platform.FenviFen.VPN.IoC;
using Cross_Platform.FenviFen.VPN.Models;
using Cross_Platform.FenviFen.VPN.Services;
using Cross_Platform.FenviFen.VPN.Services.Network;
using Cross_Platform.FenviFen.VPN.Views;
using System.Windows.Input;
using XRay.Net.Services;

namespace Cross_Platform.FenviFen.VPN.ViewModels;

public class HomeViewModel : ViewModelBase
{
    #region Private Members

    // Connection
    private bool _connectionState;

    /// <summary>
    /// Starts as true, the opposite of the initial false ConnectionState, because the screen opens
    /// disconnected.
    /// </summary>
    private bool _disconnectionState = true;

    private string _stateConnection = "Click to connection";

    //Profile
    private string _serverIP = "-";

    //NetworkInfo
    private string _ping = "- ms";

    private string _trafficIn = "- KBps";

    private string _trafficOut = "- KBps";

    private string _totalIn = "- KBps";

    private string _totalOut = "- KBps";

    private string _nameProfile = "Test-Vless";

    #endregion

    #region Properties
    private readonly XRayService _xRayService;
    private readonly MonitoringNetworksService _monitoringNetworksService;
    /// <summary>
    /// Состояние подключения
    /// </summary>
    public bool ConnectionState
    {
        get => _connectionState;
        set => SetProperty(ref _connectionState, value);
    }

    /// <summary>
    /// состояние отключения
    /// </summary>
    public bool DisconnectionState
    {
        get => _disconnectionState;
        set => SetProperty(ref _disconnectionState, value);
    }

    /// <summary>
    /// Отображение состояния подключения пользователю
    /// </summary>
    public string StateConnection
    {
        get => _stateConnection;
        set => SetProperty(ref _stateConnection, value);
    }

    /// <summary>
    /// ip address vless-сервера
    /// </summary>
    public string ServerIP
    {
        get => _serverIP;
        set => SetProperty(ref _serverIP, value);
    }

    public string Ping
    {
        get => _ping;
        set => SetProperty(ref _ping, value);
    }

    public string TrafficIn
    {
        get => _trafficIn;
        set => SetProperty(ref _trafficIn, value);
    }

    public string TrafficOut
    {
        get => _trafficOut;
        set => SetProperty(ref _trafficOut, value);
    }

    public string ToatalIn
    {
        get => _totalIn;
        set => SetProperty(ref _totalIn, value);
    }

    public string ToatalOut
    {
        get => _totalOut;
        set => SetProperty(ref _totalOut, value);
    }
    
    public string NameProfile
    {
        get => _nameProfile;
        set => SetProperty(ref _nameProfile, value);
    }

    public ICommand LoadConfigCommand { get; }
    public ICommand ChangeStateCommand { get; }

    public event Action ChangeConnection;
    #endregion

    #region Constructor
    public HomeViewModel()
    {
        ChangeStateCommand = new Command(ChangeStateConnection);
        LoadConfigCommand = new Command(LoadConfigShow);
        _xRayService = Locator.Resolve<XRayService>();
        _ = Locator.Resolve<XRaySettingsService>();
        var profileService = Locator.Resolve<ProfileService>();
        // Keeps the shown profile name in step with later profile loads. The next line sets the
        // name of the profile that is current at construction.
        profileService.ProfileLoaded += (profile) =>
        {
            NameProfile = profile.Name;
        };
        NameProfile = profileService.GetProfile().Name;
        _monitoringNetworksService = Locator.Resolve<MonitoringNetworksService>();
        //Get-Network-info
        _monitoringNetworksService.NetworkInfo += MonitoringNetworksService_NetworkInfo;

        // Before any connection, the screen shows the user's own public IP and the ping to it.
        SetNetworkInfo();
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Copies the four traffic strings from each update. Ping is not refreshed here; it only
    /// changes on connect and disconnect.
    /// </summary>
    private void MonitoringNetworksService_NetworkInfo(NetworkInfo networkInfo)
    {
        TrafficIn = networkInfo.CurrentDownload;
        TrafficOut = networkInfo.CurrentUpload;
        ToatalIn = networkInfo.TotalDownload;
        ToatalOut = networkInfo.TotalUpload;
    }

    private void LoadConfigShow()
    {
        var window = GetMainWindow();
        if(window is not null)
        {
            var loadConfigView = new LoadConfigView();
            loadConfigView.ShowDialog(window);
        }
    }

    /// <summary>
    /// Chooses the branch from the current ConnectionState, so the same command connects when the
    /// screen is disconnected and disconnects otherwise. The argument is not read.
    /// </summary>
    public void ChangeStateConnection(object obj)
    {
        if (!ConnectionState)
            Connected();
        else
            Disconnected();
        ChangeConnection?.Invoke();
    }

    private void Connected()
    {
        // Ping first shows the result of TestConnection. If Start fails, this value stays on
        // screen and nothing else changes.
        Ping = _xRayService.TestConnection().ToString();
        // Start returns a bool. The connection state, server IP and monitoring are updated only
        // when it returns true.
        var result = _xRayService.Start(false);

        if (result)
        {
            //При старте подключения устанавливаем информацию о vless-сервере

            _monitoringNetworksService.StartMonitorService();

            // Only the IP from the server info tuple is used. It replaces the user's own IP shown
            // before connecting.
            var (ip, _) = _xRayService.GetServerInfo();
            ServerIP = ip;
            Ping = _monitoringNetworksService.PingHost(ip);


            // The flags come from IsConnected rather than being set to true, so the screen
            // reflects the service's actual state.
            SetPropertyConnection();

            StateConnection = "Click to disconnection";
        }
    }

    /// <summary>
    /// Отключение от сервера
    /// </summary>
    private void Disconnected()
    {
        // Traffic monitoring is stopped before the XRay service. The bool returned by Stop is
        // discarded.
        _monitoringNetworksService.StopMonitorService();

        _ = _xRayService.Stop();

        //При отключении к vless-серверу
        //Ставим свои ip 
        //Ставим свои ping
        SetNetworkInfo();

        //Ставим свойства подключения
        SetPropertyConnection();

        ChangeConnection?.Invoke();

        StateConnection = "Click to connection";
    }

    /// <summary>
    /// Сетим Initial сетевые проперти
    /// </summary>
    private void SetNetworkInfo()
    {
        // Shows the user's public IP, then pings that same address.
        ServerIP = _monitoringNetworksService.GetPublicIP();
        Ping = _monitoringNetworksService.PingHost(ServerIP);
    }

    /// <summary>
    /// Keeps DisconnectionState the exact opposite of ConnectionState, so bindings can use either
    /// flag.
    /// </summary>
    private void SetPropertyConnection()
    {
        var isCoonnected = _xRayService.IsConnected();
        ConnectionState = isCoonnected;
        DisconnectionState = !isCoonnected;
    }

    #endregion
}
