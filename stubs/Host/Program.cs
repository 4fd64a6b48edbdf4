// Stand-in for the MAUI host (002 MauiProgram, MainPage's BlazorWebView): renders the app's own root
// component Main in a Blazor Server page on 127.0.0.1, with the services registered as MauiProgram does.
using Brasatra.RMS.App.Client.Components.Main;
using Brasatra.RMS.App.Client.Extensions;
using Brasatra.RMS.App.Host.Maui.Extensions;
using Brasatra.RMS.App.Lib.BrowserService.Extensions;
using Brasatra.RMS.App.Lib.CodeScanner.Interfaces;
using Brasatra.RMS.App.Lib.ConfigurationStore.Extensions;
using Brasatra.RMS.App.Lib.DeviceDriver.Extensions;
using Brasatra.RMS.App.Lib.DevicePlatformService.Extensions;
using Brasatra.RMS.App.Lib.NotificationCenterClient.Extensions;
using Brasatra.RMS.App.Lib.Resources.Extensions;
using Brasatra.RMS.App.Lib.RmsClient.Extensions;
using Brasatra.RMS.App.Lib.WifiManager.Extensions;
using Brasatra.RMS.App.Lib.WifiManager.Interfaces;
using Brasatra.RMS.App.StandIn.Host;
using Brasatra.RMS.Utilities.Extensions;
using Microsoft.Maui.Storage;
using MudBlazor.Services;

public partial class Program
{
    public static void Main(string[] args) => Build(args).Run();

    /// <summary>
    /// Builds the host; tests start it on a free port with "--urls http://127.0.0.1:0".
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var app = CreateBuilder(args).Build();
        app.UseAntiforgery();
        app.MapStaticAssets();
        app.MapRazorComponents<HostDocument>()
            .AddInteractiveServerRenderMode()
            .AddAdditionalAssemblies(typeof(Brasatra.RMS.App.Client.Pages.Index).Assembly);
        return app;
    }

    /// <summary>
    /// The builder with the app's services; component tests copy them into their renderer's services.
    /// </summary>
    public static WebApplicationBuilder CreateBuilder(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.WebHost.UseStaticWebAssets();
        // rmsapp.json as in MauiProgram; environment variables and arguments override it.
        builder.Configuration.AddJsonConfigurationFile(typeof(MainLayout).Assembly, "rmsapp.json");
        builder.Configuration.AddEnvironmentVariables();
        builder.Configuration.AddCommandLine(args);
        FileSystemStandIn.Use(builder.Configuration["DataFolder"]
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RMS-App"));

        builder.Services.AddRazorComponents().AddInteractiveServerComponents();
        builder.Services.AddMudServices(config => config.ConfigureRmsApp());
        builder.Services.AddViewModels();
        builder.Services.AddTools();
        builder.Services.AddTimeProvider();
        builder.Services.AddRmsClient();
        builder.Services.AddNotificationCenterClient();
        builder.Services.AddDeviceDriver();
        builder.Services.AddWifiManager();
        builder.Services.AddSingleton<IWifiManager, WifiAdapterStandIn>();
        builder.Services.AddSingleton<ICodeScanner, CameraStandIn>();
        builder.Services.AddConfigurationStore();
        builder.Services.AddSingleton<ISecureStorage>(new FileSecureStorage(Path.Combine(FileSystem.AppDataDirectory, "secure-storage.json")));
        builder.Services.AddLocalizationAndResources();
        builder.Services.AddPlatformService();
        WindowsPlatformStandIn.Register(builder.Services);
        builder.Services.AddBrowserService();
        return builder;
    }
}
