/*
 * Holds one traffic reading as display text. A new instance has "- KBps" defaults and null peaks
 * and address, and StopMonitorService sends one to reset the readings.
 */
namespace Cross_Platform.FenviFen.VPN.Models
{
    public class NetworkInfo
    {
        public string CurrentDownload { get; set; } = "- KBps";
        public string MaxDownload { get; set; }
        public string TotalDownload { get; set; } = "- KBps";

        public string CurrentUpload { get; set; } = "- KBps";
        public string MaxUpload { get; set; }
        public string TotalUpload { get; set; } = "- KBps";

        public string IPAddress { get; set; }
    }
}
