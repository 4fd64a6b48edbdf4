using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Brasatra.RMS.App.Client.Interfaces.Tools;
using Brasatra.RMS.App.Client.Interfaces.Tools.Dialog;
using Brasatra.RMS.App.Client.Interfaces.Tools.FileCache;
using Brasatra.RMS.App.Client.Model;
using Brasatra.RMS.App.Client.Tools.DataExport;
using Brasatra.RMS.App.Client.Tools.Dialog;
using Brasatra.RMS.App.Client.Tools.FileCache;
using Brasatra.RMS.App.Client.Tools.Firmware;
using Brasatra.RMS.App.Client.Tools.ImageLoader;
using Brasatra.RMS.App.Client.Tools.Permissions;
using Brasatra.RMS.App.Client.Tools.Support;
using Brasatra.RMS.App.Client.Tools.UnitConverter;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Client.ViewModel.Connection;
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.Adjust;
using Brasatra.RMS.App.Client.ViewModel.Device.Connection;
using Brasatra.RMS.App.Client.ViewModel.Device.DeviceManager;
using Brasatra.RMS.App.Client.ViewModel.Device.Logfile;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureChart;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Client.ViewModel.Device.Properties;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;
using Brasatra.RMS.App.Client.ViewModel.Extras;
using Brasatra.RMS.App.Client.ViewModel.Extras.Settings;
using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using System;

namespace Brasatra.RMS.App.Client.Extensions
{
    /// <summary>
    /// Extensions for the IServiceCollection.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// Extensions for the IServiceCollection register the ViewModel classes to provide
        /// each view page with its required object.
        /// </summary>
        /// <param name="serviceCollection">Microsoft object for DependencyInjection</param>
        public static void AddViewModels(this IServiceCollection serviceCollection)
        {
            // Create instances for the single usage ViewModels
            serviceCollection.AddSingleton<VoidViewModel>();
            // Singletons live for the whole app lifetime and share one instance across all scopes.
            serviceCollection.AddSingleton<SwipeAreaViewModel>();
            // Scoped services get one instance per scope, so pages in the same scope share the
            // same state.
            serviceCollection.AddScoped<SettingsDataViewModel>();
            // Transient: every request gets a fresh instance, so no state is kept between pages.
            serviceCollection.AddTransient<DeviceManagerViewModel>();
            serviceCollection.AddScoped<ConnectionIndicatorViewModel>();
            serviceCollection.AddScoped<PropertiesViewModel>();
            serviceCollection.AddTransient<MeasureChartViewModel>();
            serviceCollection.AddScoped<LogfileViewModel>();
            serviceCollection.AddTransient<ConnectionViewModel>();
            serviceCollection.AddTransient<AdjustViewModel>();
            serviceCollection.AddTransient<WifiSetupViewModel>();
            serviceCollection.AddTransient<RmsSetupViewModel>();
            serviceCollection.AddTransient<RmsConnectionTester>();
            serviceCollection.AddScoped<SearchWifiViewModel>();
            serviceCollection.AddScoped<SearchNetworkViewModel>();
            serviceCollection.AddScoped<SearchUsbViewModel>();
            serviceCollection.AddScoped<SearchQrCodeViewModel>();
            serviceCollection.AddScoped<PairRfDeviceViewModel>();
            serviceCollection.AddScoped<RestoreRfFirmwareViewModel>();
            serviceCollection.AddTransient<SupportViewModel>();

            // Keep history of all known devices in one ViewModel for all pages.
            serviceCollection.AddSingleton<DevicesMeasureHistoryViewModel>();

            // Register all rms devices in one ViewModel
            // Additionally set values from config file if available.
            serviceCollection.AddSingleton(sp =>
            {
                // The factory runs once, on first resolution. It depends on the history singleton,
                // so all devices share the same history instance.
                return DevicesViewModel.Load(sp.GetRequiredService<IConfigurationStore>(),
                                             sp.GetRequiredService<IDeviceDriverFactory>(),
                                             sp.GetRequiredService<IRmsRfDeviceController>(),
                                             sp.GetRequiredService<DevicesMeasureHistoryViewModel>());
            });
        }

        /// <summary>
        /// Extensions for the IServiceCollection register all helper/tool classes.
        /// </summary>
        /// <param name="serviceCollection">Microsoft object for DependencyInjection</param>
        public static void AddTools(this IServiceCollection serviceCollection)
        {
            // Add a Http client to access the web.
            serviceCollection.AddHttpClient();
            serviceCollection.AddTransient(sp => sp.GetRequiredService<IHttpClientFactory>().CreateClient());

            // Add helper classes for permissions on Windows/Android platforms
            serviceCollection.AddScoped<PermissionChecker>();
            // Service that is able to download images from web or from local file.
            serviceCollection.AddScoped<IImageUrlLoader, ImageUrlLoader>();
            // Dialog service that is able to open a Dialog.
            serviceCollection.AddScoped<IDialogHelper, DialogHelper>();
            // File cache service
            serviceCollection.AddTransient<IFileCache, FileCache>();

            // Load settings from json file and store globally.
            serviceCollection.AddSingleton(sp =>
            {
                // Resolving SettingsData reads the store synchronously and sets the UI culture as
                // a side effect, so the first resolution blocks on I/O.
                return SettingsData.LoadSettings(sp.GetRequiredService<IConfigurationStore>());
            });
            // Create UnitConverter with the settings from the json file
            serviceCollection.AddSingleton(sp =>
            {
                // The converter is built from the settings singleton, so it depends on the
                // settings being loaded first.
                return UnitConverterInitializer.CreateUnitConverter(sp.GetRequiredService<SettingsData>());
            });
            // RemoteSources holds all urls needed to identify firmwares and settings for devices
            // Additionally set values from config file if available.
            serviceCollection.AddSingleton(sp =>
            {
                // The URLs come from the app configuration rather than from the device store.
                return RemoteSettingsUrls.LoadFromConfiguration(sp.GetRequiredService<IConfiguration>());
            });
            // Load support settings from json file and store globally
            serviceCollection.AddSingleton(sp =>
            {
                // No explicit HTTP client is passed here; the stored support settings are loaded
                // first, and the download from the remote URL uses a client of its own.
                return SupportSettings.LoadSupportSettings(sp.GetRequiredService<IConfigurationStore>(),
                                                           remoteSettingsUrls: sp.GetRequiredService<RemoteSettingsUrls>(),
                                                           httpClient: null);
            });
            // All information about firmware and file names for Brasatra devices.
            // Additionally set values from config file if available.
            serviceCollection.AddSingleton(sp =>
            {
                // The loader receives the root provider and creates a scope of its own for the
                // file cache it needs.
                return DeviceInfoFileLoader.LoadDeviceInfoFile(sp.GetRequiredService<IConfigurationStore>(),
                                                               remoteSettingsUrls: sp.GetRequiredService<RemoteSettingsUrls>(),
                                                               serviceProvider: sp.GetRequiredService<IServiceProvider>());
            });
            // MeasureHistory exporter can export all MeasureHistory Csv
            // If any other csv supporting data type should be available we can wrap it using our existing csv export service.
            serviceCollection.AddScoped<DevicesMeasureHistoryCsvExport>();
        }
    }
}
