/*
 * Registers localization services and scoped string localizers for the App and Devices resource
 * types.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;

namespace Brasatra.RMS.App.Lib.Resources.Extensions;

public static class ServiceCollectionExtensions
{
    public static void AddLocalizationAndResources(this IServiceCollection serviceCollection)
    {
        serviceCollection.AddLocalization(opts =>
        {
            // An empty path means resources are looked up by each type's full name, with no
            // subfolder.
            opts.ResourcesPath = string.Empty;
        });
        serviceCollection.AddScoped<IStringLocalizer<App>, StringLocalizer<App>>();
        serviceCollection.AddScoped<IStringLocalizer<Devices>, StringLocalizer<Devices>>();
    }
}
