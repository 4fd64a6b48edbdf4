using CommunityToolkit.Maui;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;
using Brasatra.RMS.App.Client.Components.Main;
using Brasatra.RMS.App.Client.Extensions;
using Brasatra.RMS.App.Host.Maui.Extensions;
using Brasatra.RMS.App.Lib.BrowserService.Extensions;
using Brasatra.RMS.App.Lib.CodeScanner.Extensions;
using Brasatra.RMS.App.Lib.ConfigurationStore.Extensions;
using Brasatra.RMS.App.Lib.DeviceDriver.Extensions;
using Brasatra.RMS.App.Lib.DevicePlatformService.Extensions;
using Brasatra.RMS.App.Lib.NotificationCenterClient.Extensions;
using Brasatra.RMS.App.Lib.Resources.Extensions;
using Brasatra.RMS.App.Lib.RmsClient.Extensions;
using Brasatra.RMS.App.Lib.WifiManager.Extensions;
using Brasatra.RMS.Utilities.Extensions;

namespace Brasatra.RMS.App.Host.Maui;

/// <summary>
/// Provides the entry point for the .NET MAUI application.
/// </summary>
public static class MauiProgram
{
    /// <summary>
    /// Creates and configures the <see cref="MauiApp"/> instance for the application.
    /// </summary>
    /// <returns>A configured <see cref="MauiApp"/> instance.</returns>
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        // UseMauiApp makes App the application type. The code scanner is hooked into the builder
        // here and also registered with the services below.
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .UseCodeScanner()
            .ConfigureFonts(fonts =>
            {
                // The alias must match the FontFamily value "OpenSansRegular" used by the Label
                // and Button styles in App.xaml. Otherwise those controls fall back to the default
                // font.
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
            });

        // Required for the BlazorWebView in MainPage to host its Razor components.
        builder.Services.AddMauiBlazorWebView();
        // Registers the MudBlazor services that its components resolve at render time.
        // ConfigureRmsApp adjusts their shared options.
        builder.Services.AddMudServices(config =>
        {
            config.ConfigureRmsApp();
        });

        // Add JSON configuration file
        builder.Configuration.AddJsonConfigurationFile(typeof(MainLayout).Assembly, "rmsapp.json");

        // View models
        builder.Services.AddViewModels();

        // Tools
        builder.Services.AddTools();

        // Time provider
        builder.Services.AddTimeProvider();

        // RMS client
        builder.Services.AddRmsClient();

        // Notification center
        builder.Services.AddNotificationCenterClient();

        // Device driver
        builder.Services.AddDeviceDriver();

        // Wifi manager
        builder.Services.AddWifiManager();

        // Code scanner
        builder.Services.AddCodeScanner();

        // Configuration store
        builder.Services.AddConfigurationStore();

        // Localization and resources
        builder.Services.AddLocalizationAndResources();

        // Platform services
        builder.Services.AddPlatformService();

        // Browser service
        builder.Services.AddBrowserService();

        // Every registration and configuration source must be added before Build. The service
        // collection cannot be changed once the app is built.
        return builder.Build();
    }
}
