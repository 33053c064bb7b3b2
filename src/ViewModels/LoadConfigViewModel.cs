/*
 * Turns a QR image or a .xray file into a saved profile for the import dialog. LoadConfigCommand
 * opens a picker for one file: an image is decoded as a QR code and a .xray file is read as text,
 * and either way the result fills UrlData. ApplyCommand has the XRay settings service parse
 * UrlData. On success it saves a profile with the parsed name and UrlData as its URI, which raises
 * ProfileLoaded, and then closes the window; otherwise it shows an error message.
 */
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using Cross_Platform.FenviFen.VPN.Extensions;
using Cross_Platform.FenviFen.VPN.Helpers;
using Cross_Platform.FenviFen.VPN.Interfaces;
using Cross_Platform.FenviFen.VPN.IoC;
using Cross_Platform.FenviFen.VPN.Models;
using Cross_Platform.FenviFen.VPN.Services;
using Cross_Platform.FenviFen.VPN.Services.QRCode;
using System;
using System.IO;
using System.Linq;
using XRay.Net.Models;
using XRay.Net.Services;
using XRay.Net.Utilities;
using Path = System.IO.Path;

namespace Cross_Platform.FenviFen.VPN.ViewModels
{
    public class LoadConfigViewModel : ViewModelBase
    {
        private readonly QRCodeService _qrCodeService;
        private readonly ProfileService _profileService;
        private readonly XRaySettingsService _xRaySettingsService;
        
        #region Properties
        
        public string UrlData
        {
            get => _urlData;
            set => SetProperty(ref _urlData, value);
        }
        
        public Command ExitCommand { get; }
        public Command LoadConfigCommand { get; }

        public CommandType<ICloseableWindow> CloseWindowCommand { get; private set; }
        public CommandType<ICloseableWindow> ApplyCommand { get; private set; }
        
        #endregion
        
        /// <summary>
        /// Backing field for UrlData; writing it directly skips the change notification that
        /// SetProperty sends.
        /// </summary>
        public string _urlData = string.Empty;

        public LoadConfigViewModel()
        {
            _qrCodeService = Locator.Resolve<QRCodeService>();
            _profileService = Locator.Resolve<ProfileService>();
            _xRaySettingsService = Locator.Resolve<XRaySettingsService>();
            
            LoadConfigCommand = new Command(ShowDialog);
            ApplyCommand = new CommandType<ICloseableWindow>(ApplyLoadConfig);
            CloseWindowCommand = new CommandType<ICloseableWindow>(CloseWindow);
        }

        private async void ShowDialog()
        {
            // The picker is opened through the storage provider of the main window's top level.
            IStorageProvider storageProvider = TopLevel.GetTopLevel(GetMainWindow()).StorageProvider;

            var files = await storageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                Title = "Import profile configurations",
                FileTypeFilter = new[] {FilePickerFileTypes.ImageJpg, FilePickerFileTypes.ImagePng, FilterTypeExtensions.FileXray},
                AllowMultiple = false
            });
            
            // A cancelled picker returns no files and leaves UrlData unchanged.
            if (files.Any())
            {
                IStorageFile file = files.First();
                await using Stream stream = await file.OpenReadAsync();

                // Extensions are compared in lower case, so "CODE.PNG" counts as an image; any
                // other extension is ignored.
                string fileExtension = Path.GetExtension(file.Name).ToLowerInvariant();
                
                if (fileExtension == ".png" || fileExtension == ".jpg" || fileExtension == ".jpeg")
                {
                    // The copy runs synchronously inside the await using scope, so the stream is
                    // still open.
                    ReadImageFile(stream);
                }
                else if(fileExtension == ".xray")
                {
                    using var reader = new StreamReader(stream);
                    UrlData = await reader.ReadToEndAsync();
                }
            }
        }

        private void ReadImageFile(Stream stream)
        {
            if (stream != null)
            {
                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    // The decoder gets the whole file as bytes and returns an empty string on
                    // failure, which clears UrlData.
                    UrlData = _qrCodeService.ReadQRCodeZXing(memoryStream.ToArray());
                }
            }
        }
        
        private void ApplyLoadConfig(ICloseableWindow closeable)
        {
            // UrlData is turned into a Uri only when IsLoad reports that it parsed as a
            // configuration.
            InfoProfile infoProfile = _xRaySettingsService.LoadUrlConfig(UrlData);
            
            if (infoProfile.IsLoad)
            {
                Profile profile = new()
                {
                    Name = FileUtility.GetValidFileName(infoProfile.Name),
                    Url = new Uri(UrlData),
                };
                _profileService.SaveProfile(profile);

                // The window closes only after a successful save; on failure it stays open so the
                // user can try again.
                closeable?.Close();
            }
            else
            {
                MessageShow("Error configuration", "Load correct configuration!");
            }
        }
        
        private void CloseWindow(ICloseableWindow closeable)
        {
            closeable?.Close();
        }
    }
}
