/*
 * Measures traffic on one network adapter every second and reports it as NetworkInfo text.
 * StartMonitorService clears the chosen adapter and the peaks, starts adapter selection in the
 * background and starts the timer at once. Each tick calls UpdateNetworkInterfaceAsync, which does
 * nothing until SetNetworkInterface has picked an adapter and stored its starting counters. Each
 * report turns the byte difference since the previous tick into a rate, keeps the highest rate
 * seen, totals bytes from the start counters and finds the adapter's first IPv4 address.
 * StopMonitorService halts the timer and then sends an empty NetworkInfo, while PingHost and
 * GetPublicIP are separate helpers that return display strings.
 */
using Cross_Platform.FenviFen.VPN.Extensions;
using Cross_Platform.FenviFen.VPN.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using XRay.Net.Utilities;

namespace Cross_Platform.FenviFen.VPN.Services.Network
{
    public class MonitoringNetworksService
    {
        public event Action<NetworkInfo> NetworkInfo;
        
        /// <summary>
        /// Created stopped; the start and stop methods only change its schedule.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Counters as read on the previous tick; each tick subtracts them from the new counters to
        /// get the bytes moved since then.
        /// </summary>
        long TotalBytesReceived;
        long TotalBytesSent;

        /// <summary>
        /// Highest one-tick byte counts since the last start; a tick of 5,000 bytes after a peak of
        /// 3,000 raises the peak to 5,000.
        /// </summary>
        long MaxSpeedDownload;
        long MaxSpeedUpload;

        /// <summary>
        /// Counters at the moment the adapter was chosen; the totals are measured from these.
        /// </summary>
        long StartReceived;
        long StartSent;

        NetworkInterface[] nicArr;
        /// <summary>
        /// Null until selection finishes; ticks skip all work while it is null.
        /// </summary>
        NetworkInterface SelectedNetworkInterface;
        
        public MonitoringNetworksService()
        {
            // Due time and period are both Infinite, so no tick fires until StartMonitorService.
            _timer = new Timer(TimerTick, 0, Timeout.Infinite, Timeout.Infinite);
        }
        
        private async Task InitializeNetworkInterface()
        {
            await Task.Run(async () =>
            {
                // Selection starts only after this one-second delay, so the first ticks find no
                // adapter and report nothing.
                await Task.Delay(1000);

                nicArr = NetworkInterface.GetAllNetworkInterfaces();

                List<string> networkInterfacesSpeed = new List<string>();

                foreach (NetworkInterface nic in nicArr)
                {
                    // An adapter qualifies only if it supports multicast, has received at least
                    // one unicast IPv4 packet and is up; the first qualifying one in enumeration
                    // order is used.
                    if (nic.SupportsMulticast && nic.GetIPv4Statistics().UnicastPacketsReceived >= 1)
                    {
                        if (nic.OperationalStatus.ToString() == "Up")
                        {
                            // Entries read "name @ speed"; SetNetworkInterface gets the name back
                            // by splitting at '@', so an entry such as "Ethernet @ ..." is matched
                            // against "Ethernet".
                            string newSpeedName = $"{nic.Name} @ {nic.Speed.ConvertByteSpeed("bps", 1000)}";
                            networkInterfacesSpeed.Add(newSpeedName);
                        }
                    }
                }

                // With no qualifying adapter this is null, and no adapter is chosen.
                SetNetworkInterface(firstAdapter: networkInterfacesSpeed.FirstOrDefault());
            });
        }
        
        private void SetNetworkInterface(string firstAdapter)
        {
            NetworkInterface selected = null;
            foreach (NetworkInterface nic in nicArr)
            {
                var adapter = firstAdapter?.Split('@')[0].Trim();
                if (nic.Name == adapter)
                {
                    selected = nic;
                    break;
                }
            }

            // The start counters are captured once, so totals count from the moment monitoring
            // began. The adapter is handed to the ticks only after its counters are taken.
            if (selected != null)
            {
                var stats = selected.GetIPv4Statistics();
                TotalBytesReceived = stats.BytesReceived;
                TotalBytesSent = stats.BytesSent;

                StartReceived = TotalBytesReceived;
                StartSent = TotalBytesSent;
                SelectedNetworkInterface = selected;
            }
        }
        
        public async Task UpdateNetworkInterfaceAsync()
        {
            if (SelectedNetworkInterface != null)
            {
                await Task.Run(() =>
                {
                    var stats = SelectedNetworkInterface.GetIPv4Statistics();

                    // Ticks are 1000 ms apart, so the difference is bytes per second; counters
                    // moving from 10,000 to 14,096 give 4,096.
                    long currentBytesDownload = stats.BytesReceived - TotalBytesReceived;
                    TotalBytesReceived = stats.BytesReceived;

                    if (currentBytesDownload > MaxSpeedDownload)
                    {
                        MaxSpeedDownload = currentBytesDownload;
                    }

                    long currentBytesSend = stats.BytesSent - TotalBytesSent;
                    TotalBytesSent = stats.BytesSent;

                    if (currentBytesSend > MaxSpeedUpload)
                    {
                        MaxSpeedUpload = currentBytesSend;
                    }

                    // The loopback text is reported when the adapter has no IPv4 address;
                    // otherwise the first InterNetwork address is used.
                    string ipAddressString = "127.0.0.1";
                    
                    foreach (UnicastIPAddressInformation ipAddressInformation in SelectedNetworkInterface.GetIPProperties().UnicastAddresses)
                    {
                        if (ipAddressInformation.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                        {
                            ipAddressString = ipAddressInformation.Address.ToString();
                            break;
                        }
                    }

                    // Traffic is formatted in steps of 1024 with a "Bps" suffix, while adapter
                    // speeds during selection use 1000 and "bps".
                    var network = new Models.NetworkInfo
                    {
                        CurrentDownload = currentBytesDownload.ConvertByteSpeed("Bps", 1024),
                        MaxDownload = MaxSpeedDownload.ConvertByteSpeed("Bps", 1024),
                        TotalDownload = (stats.BytesReceived - StartReceived).ConvertByteSpeed("Bps", 1024),
                        CurrentUpload = currentBytesSend.ConvertByteSpeed("Bps", 1024),
                        MaxUpload = MaxSpeedUpload.ConvertByteSpeed("Bps", 1024),
                        TotalUpload = (stats.BytesSent - StartSent).ConvertByteSpeed("Bps", 1024),
                        IPAddress = ipAddressString
                    };

                    // This runs inside Task.Run, so subscribers receive the reading on a
                    // thread-pool thread, not the UI thread.
                    NetworkInfo.Invoke(network);
                });
            }
        }
        
        public void StartMonitorService()
        {
            // A restart chooses the adapter, its counters and the peaks afresh.
            SelectedNetworkInterface = null;
            MaxSpeedDownload = MaxSpeedUpload = 0;
            // Not awaited, so adapter selection runs in the background while the timer starts at
            // once.
            InitializeNetworkInterface();
            // The first tick fires at once and the rest every 1000 ms; this period is what makes
            // each per-tick difference a per-second rate.
            _timer.Change(0, 1000);
        }

        public void StopMonitorService()
        {
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
            
            // A tick that is already running can still publish; the 200 ms delay lets the empty
            // reading normally arrive after it.
            Task.Run(() =>
            {
                Task.Delay(200).Wait();
                NetworkInfo.Invoke(new Models.NetworkInfo());
            });
        }

        public string PingHost(string nameOrAddress) 
        {
            try
            {
                using (Ping pinger = new Ping()) 
                {
                    // Empty input and the all-zero address, which GetPublicIP returns on failure,
                    // skip the ping.
                    if (!string.IsNullOrEmpty(nameOrAddress) && nameOrAddress != "0.0.0.0")
                    {
                        PingReply reply = pinger.Send(nameOrAddress);
                        // Any status other than Success also yields "- ms".
                        if (reply.Status == IPStatus.Success)
                        {
                            return $"{reply.RoundtripTime} ms";
                        }
                    }
                    
                    return "- ms";
                }
            }
            catch (PingException)
            {
                return "- ms";
            }
        }
        
        public string GetPublicIP()
        {
            // Returned when the request fails or runs past its 10-second timeout.
            var address = "0.0.0.0";
            
            try
            {
                using var client = new HttpClient {
                    Timeout = TimeSpan.FromSeconds(10d)
                };
                // PUBLIC_IP_URL, when set, replaces the default service; .Result blocks the caller
                // until the body arrives, and the body is returned as is.
                return client.GetStringAsync(Environment.GetEnvironmentVariable("PUBLIC_IP_URL") ?? "https://ipecho.net/plain").Result;
            }
            catch
            {
                return address;
            }
        }

        private void TimerTick(object sender)
        {
            // The returned task is not awaited; the timer schedules the next tick regardless.
            UpdateNetworkInterfaceAsync();
        }
    }
}
