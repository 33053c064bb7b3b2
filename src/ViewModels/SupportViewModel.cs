/*
 * Exposes one command that passes its string parameter to the inherited OpenWebSite.
 */
using Cross_Platform.FenviFen.VPN.Helpers;

namespace Cross_Platform.FenviFen.VPN.ViewModels
{
    public class SupportViewModel : ViewModelBase
    {
        public CommandType<string> WebSiteCommand { get; set; }

        public SupportViewModel()
        {
            WebSiteCommand = new CommandType<string>(OpenWebSite);
        }
    }
}
