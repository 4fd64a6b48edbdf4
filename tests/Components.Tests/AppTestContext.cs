using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;
using DeviceSimulator;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using MudBlazor;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Components.Tests;

/// <summary>
/// A bUnit context with the app's services as the stand-in host registers them (each test its own data folder);
/// only the browser side (navigation, JS interop in loose mode for MudBlazor and the chart) is bUnit's.
/// </summary>
public abstract class AppTestContext : BunitContext, IClassFixture<AppFixture>, IAsyncLifetime
{
    protected AppTestContext(AppFixture app)
    {
        App = app;
        JSInterop.Mode = JSRuntimeMode.Loose;
        // The simulated devices answer over loopback; a busy machine can take longer than bUnit's default second.
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        var browser = Services.Select(d => d.ServiceType).Where(t => t == typeof(IJSRuntime) || t.Namespace!.StartsWith("Microsoft.AspNetCore.Components")).ToHashSet();
        var host = Program.CreateBuilder([.. app.HostArgs, "--DataFolder", Directory.CreateTempSubdirectory("rms-components-").FullName]);
        foreach (var service in host.Services.Where(d => !browser.Contains(d.ServiceType)))
            Services.Add(service);
    }

    protected AppFixture App { get; }

    public Task InitializeAsync() => Task.CompletedTask;

    // MudBlazor's services are only asynchronously disposable.
    Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();

    protected T Get<T>() where T : notnull => Services.GetRequiredService<T>();

    /// <summary>Finds the simulated device on the LAN and saves it, as the search page does.</summary>
    protected async Task<DeviceViewModel> AddDevice(DeviceConfig device)
    {
        var search = Get<SearchNetworkViewModel>();
        var found = new List<DeviceViewModel>();
        search.DeviceFound += (_, d) => found.Add(d);
        await search.StartSearch(App.AddressOf(device));
        await search.AddDevice(Assert.Single(found));
        return Get<DevicesViewModel>().Devices.Single(d => d.Serial == device.Serial);
    }

    /// <summary>Renders the component after MudBlazor's providers, as MainLayout does.</summary>
    protected IRenderedComponent<T> RenderInLayout<T>(string? uri = null) where T : IComponent
    {
        if (uri != null)
            Get<NavigationManager>().NavigateTo(uri);
        var layout = Render(b =>
        {
            b.OpenComponent<MudPopoverProvider>(0);
            b.CloseComponent();
            b.OpenComponent<MudDialogProvider>(1);
            b.CloseComponent();
            b.OpenComponent<MudSnackbarProvider>(2);
            b.CloseComponent();
            b.OpenComponent<T>(3);
            b.CloseComponent();
        });
        return layout.FindComponent<T>();
    }
}
