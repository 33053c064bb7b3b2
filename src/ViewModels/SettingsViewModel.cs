/*
 * Shows the network settings and writes each change through XRaySettingsService. Inizialization
 * copies the saved values in at construction, but shows TUN mode and UDP as off on any platform
 * other than Windows. On Windows the two toggles save their current value; elsewhere they show a
 * notice and turn the value back off. The four text settings open a ManagerMessageView prompt
 * through ChangeValue, starting from the current value. The callback runs only when the user
 * submits, and the port prompts drop any input that is not a number.
 */
using Avalonia.Controls;
using Cross_Platform.FenviFen.VPN.Helpers;
using Cross_Platform.FenviFen.VPN.Interfaces;
using Cross_Platform.FenviFen.VPN.IoC;
using Cross_Platform.FenviFen.VPN.Services;
using System;
using System.Runtime.InteropServices;
using System.Windows.Input;
using XRay.Net.Models;
using XRay.Net.Services;

using Window = Avalonia.Controls.Window;

namespace Cross_Platform.FenviFen.VPN.ViewModels
{
    public class SettingsViewModel : ViewModelBase
    {
        #region Properties

        public bool ProxyTun
        {
            get => _proxyTun;
            set => SetProperty(ref _proxyTun, value);
        }
        
        public bool UdpEnabled
        {
            get => _udpEnabled;
            set => SetProperty(ref _udpEnabled, value);
        }
        
        public string TunIp
        {
            get => _tunIp;
            set => SetProperty(ref _tunIp, value);
        }
        
        public string TunPort
        {
            get => _tunPort;
            set => SetProperty(ref _tunPort, value);
        }
        
        public string ProxyPort
        {
            get => _proxyPort;
            set => SetProperty(ref _proxyPort, value);
        }
        
        public string Dns
        {
            get => _dns;
            set => SetProperty(ref _dns, value);
        }
        
        public ICommand ProxyTunCommand { get; set; }
        public ICommand UdpEnabledCommand { get; set; }
        public ICommand TunIpCommand { get; set; }
        public ICommand TunPortCommand { get; set; }
        public ICommand ProxyPortCommand { get; set;  }
        public ICommand DnsParametersCommand { get; set; }

        #endregion

        private bool _proxyTun;
        private bool _udpEnabled;
        /// <summary>
        /// These defaults show only until Inizialization replaces them in the constructor.
        /// </summary>
        private string _tunIp = "10.0.135.10";
        private string _tunPort = "10802";
        private string _proxyPort = "10801";
        private string _dns = "8.8.8.8";

        private readonly XRayService _xRayService;
        private readonly XRaySettingsService _xRaySettingsService;

        public SettingsViewModel()
        {
            _xRayService = Locator.Resolve<XRayService>();
            _xRaySettingsService = Locator.Resolve<XRaySettingsService>();

            // Loads the saved settings into the bound properties.
            Inizialization();
            
            TunIpCommand = new Command(ChangeTunIp);
            TunPortCommand = new Command(ChangeTunPort);
            ProxyPortCommand = new Command(ChangeProxyPort);
            DnsParametersCommand = new Command(ChangeDns);

            ProxyTunCommand = new Command(ChangeProxyTun);
            UdpEnabledCommand = new Command(ChangeUdpEnable);
        }

        private void Inizialization()
        {
            NetworkSettings networkSettings = _xRaySettingsService.GetNetworkSettings();
            
            // Ports are stored as numbers and shown as text; the port prompts parse them back
            // before saving.
            TunPort = networkSettings.TunPort.ToString();
            TunIp = networkSettings.TunIp;
            ProxyPort = networkSettings.ProxyPort.ToString();
            Dns = networkSettings.Dns;
            // Outside Windows the saved UDP and TUN choices are shown as off, in line with the
            // toggles refusing to turn them on.
            UdpEnabled = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? networkSettings.IsUdpEnable : false;
            ProxyTun = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? networkSettings.Mode == Mode.Tun : false;
        }
        
        private void ChangeProxyTun(object obj)
        {
            if(RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // The toggle's current value picks the mode: on means Tun and off means Proxy.
                _xRaySettingsService.UpdateMode(ProxyTun ? Mode.Tun : Mode.Proxy);
            }
            else
            {
                MessageShow("Not supported", "Only Windows");
                // Turns the toggle back off so the UI does not show a mode that was never saved.
                ProxyTun = false;
            }
        }
        
        private void ChangeUdpEnable(object obj)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // UDP is saved as part of the TUN settings, so the IP and port are sent again.
                // ChangeTunPort lets only a number into TunPort.
                _xRaySettingsService.UpdateTun(TunIp, int.Parse(TunPort), UdpEnabled);
            }
            else
            {
                MessageShow("Not supported", "Only Windows");
                UdpEnabled = false;
            }
        }

        /// <summary>
        /// The setting is only written when the dialog returns a number; other text changes
        /// nothing.
        /// </summary>
        private void ChangeProxyPort()
        {
            ChangeValue("Proxy Port",ProxyPort, textValue =>
            {
                if (!int.TryParse(textValue, out int port)) return;
                // int.TryParse accepts surrounding spaces, so " 8080" passes: the text keeps its
                // spaces while the number 8080 is saved.
                ProxyPort = textValue;
                _xRaySettingsService.UpdateProxyPort(port);
            });
        }
        
        private void ChangeTunPort()
        {
            ChangeValue("TUN Port",TunPort, textValue =>
            {
                if (!int.TryParse(textValue, out int port)) return;
                TunPort = textValue;
                // The new port is saved together with the current IP and UDP flag, because the
                // service updates all three at once.
                _xRaySettingsService.UpdateTun(TunIp, port, UdpEnabled);
            });
        }
        
        private void ChangeTunIp()
        {
            ChangeValue("TUN IP",TunIp, textValue =>
            {
                // Unlike the ports, the IP text is saved as entered, together with the current
                // port and UDP flag.
                TunIp = textValue;
                _xRaySettingsService.UpdateTun(TunIp, int.Parse(TunPort), UdpEnabled);
            });
        }

        private void ChangeDns()
        {
            ChangeValue("DNS Parameters", Dns, textValue =>
            {
                // The DNS text is likewise saved as entered.
                Dns = textValue;
                _xRaySettingsService.UpdateDns(Dns);
            });
        }

        private void ChangeValue(string title, string value, Action<string> action)
        {
            // Each call builds a fresh prompt and handler, so earlier edits leave no subscriptions
            // on the new dialog.
            ManagerMessageView messageView = new (title, value);
            messageView.TextValue += textValue =>
            {
                action?.Invoke(textValue);
            };
            // Without a desktop main window nothing appears, and the setting is left unchanged.
            messageView.MessageShowDialog();
        }
    }
}
