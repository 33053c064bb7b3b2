/*
 * Drives the main window shell: it owns one instance of each page view model and switches
 * CurrentView among them. Each navigation command sets the page, clears every selection flag
 * through IsCheckedDisable, restores the window and then sets the chosen page's flag. The donate
 * command also clears the flags, but it opens a web page instead of changing CurrentView. When
 * HomeVm raises ChangeConnection, ConnectionState and DisconnectionState are refreshed from
 * XRayService as opposites. Minimize hides the window, and Exit shuts down the desktop lifetime.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Cross_Platform.FenviFen.VPN.Helpers;
using Cross_Platform.FenviFen.VPN.Interfaces;
using Cross_Platform.FenviFen.VPN.IoC;
using XRay.Net.Services;

namespace Cross_Platform.FenviFen.VPN.ViewModels
{
    public class MainWindowViewModel : ViewModelBase
    {
        #region Commands

        public Command HomeViewCommand { get; set; }
        public Command AboutViewCommand { get; set; }
        public Command SettingsViewCommand { get; set; }
        public Command SupportViewCommand { get; set; }
        
        #endregion
        
        #region ViewModels

        public HomeViewModel HomeVm { get; set; }
        public AboutViewModel AboutVm { get; set; }
        public SettingsViewModel SettingsVm { get; set; }
        public SupportViewModel SupportVm { get; set; }
        
        #endregion

        #region Commands

        public Command MinimizedCommand { get; set; }
        public Command ExitCommand { get; set; }
        public CommandType<string> DanateCommand { get; set; }
        public Command ChangeStateCommand { get; }
        
        #endregion
        
        #region Properties
        
        /// <summary>
        /// Backing field of IsSettingsVm; assigning it directly raises no change notification.
        /// </summary>
        public bool _isSettingsVm;
        
        private bool _isHomeVm = true;
        private bool _isAboutVm;
        private bool _isSupportVm;
        private bool _isDonate;
        
        public bool IsHomeVm
        {
            get => _isHomeVm;
            set => SetProperty(ref _isHomeVm, value);
        }
        public bool IsSettingsVm
        {
            get => _isSettingsVm;
            set => SetProperty(ref _isSettingsVm, value);
        }
        public bool IsAboutVm
        {
            get => _isAboutVm;
            set => SetProperty(ref _isAboutVm, value);
        }
        public bool IsSuppotVm
        {
            get => _isSupportVm;
            set => SetProperty(ref _isSupportVm, value);
        }
        public bool IsDonate
        {
            get => _isDonate;
            set => SetProperty(ref _isDonate, value);
        }
        
        private object _currentView;
        private bool _connectionState;
        /// <summary>
        /// Starts in the disconnected state; SetPropertyConnection keeps the two flags opposite.
        /// </summary>
        private bool _disconnectionState = true;
        
        public object CurrentView
        {
            get => _currentView;
            set
            {
                _currentView = value;
                // An empty property name is the INotifyPropertyChanged convention for all
                // properties changed, so every binding refreshes with the new page.
                OnPropertyChanged("");
            }
        }
        public bool ConnectionState
        {
            get => _connectionState;
            set => SetProperty(ref _connectionState, value);
        }
        public bool DisconnectionState
        {
            get => _disconnectionState;
            set => SetProperty(ref _disconnectionState, value);
        }
        
        #endregion

        private readonly XRayService _xRayService;

        public MainWindowViewModel()
        {
            HomeVm = new HomeViewModel();
            // Keeps the two connection flags in step with the connection changes that HomeVm
            // reports.
            HomeVm.ChangeConnection += SetPropertyConnection;
            AboutVm = new AboutViewModel();
            SettingsVm = new SettingsViewModel();
            SupportVm = new SupportViewModel();

            _xRayService = Locator.Resolve<XRayService>();

            // Home is shown first, in step with _isHomeVm starting true.
            CurrentView = HomeVm;

            HomeViewCommand = new Command( x =>
            {
                CurrentView = HomeVm;
                // The flags are cleared before the new one is set; the other order would clear the
                // flag just set.
                IsCheckedDisable();
                // Navigation also brings back a window that MinimizedCommand hid.
                WindowNormal();
                IsHomeVm = true;
            });
            AboutViewCommand = new Command(x =>
            {
                CurrentView = AboutVm;
                IsCheckedDisable();
                WindowNormal();
                IsAboutVm = true;
            });
            SettingsViewCommand = new Command(x =>
            {
                CurrentView = SettingsVm;
                IsCheckedDisable();
                WindowNormal();
                IsSettingsVm = true;
            });
            
            SupportViewCommand = new Command(x =>
            {
                CurrentView = SupportVm;
                IsCheckedDisable();
                WindowNormal();
                IsSuppotVm = true;
            });
            
            DanateCommand = new CommandType<string>(x =>
            {
                IsCheckedDisable();
                IsDonate = true;
                // The command parameter is passed on to OpenWebSite; CurrentView is left as it
                // was.
                OpenWebSite(x);
            });

            MinimizedCommand = new Command(Minimized);
            ExitCommand = new Command(Shutdown);
            
            ChangeStateCommand = new Command(x =>
            {
                // The command parameter is forwarded to HomeVm unchanged.
                HomeVm.ChangeStateConnection(x);
            });
        }
        
        private void SetPropertyConnection()
        {
            // The state is read from XRayService each time rather than tracked here.
            bool isConnection = _xRayService.IsConnected();
            
            ConnectionState = isConnection;
            DisconnectionState = !isConnection;
        }

        private void IsCheckedDisable()
        {
            IsHomeVm = false;
            IsAboutVm = false;
            IsSettingsVm = false;
            IsSuppotVm = false;
            IsDonate = false;
        }
        
        private void Minimized()
        {
            Window window = GetMainWindow();
            if (window != null)
            {
                window.WindowState = WindowState.Minimized;
                // The window is hidden as well as minimized; WindowNormal undoes both, showing the
                // window before restoring its state.
                window.Hide();
            }
        }
        
        private void WindowNormal()
        {
            Window window = GetMainWindow();
            if (window != null)
            {
                window.Show();
                window.WindowState = WindowState.Normal;
            }
        }

        private void Shutdown()
        {
            IClassicDesktopStyleApplicationLifetime applicationLifetime = Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
            // Does nothing outside a classic desktop lifetime.
            applicationLifetime?.Shutdown();
        }
    }
}
