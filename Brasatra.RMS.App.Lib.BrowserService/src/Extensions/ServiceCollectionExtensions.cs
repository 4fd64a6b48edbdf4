using Brasatra.RMS.App.Lib.BrowserService.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace Brasatra.RMS.App.Lib.BrowserService.Extensions;

public static class ServiceCollectionExtensions
{
    public static void AddBrowserService(this IServiceCollection serviceCollection)
    {
        // Scoped like the IJSRuntime it uses (one per circuit / web view).
        serviceCollection.AddScoped<IBrowserService, BrowserService>();
    }
}
