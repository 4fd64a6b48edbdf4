/*
 * Registers the store, its Initializer and MAUI's default secure storage as singletons, so the
 * store is built with secure storage and the table is created when the store is first resolved.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;
using Brasatra.RMS.App.Lib.ConfigurationStore.Internal;

namespace Brasatra.RMS.App.Lib.ConfigurationStore.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static void AddConfigurationStore(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<ISecureStorage>(_ => SecureStorage.Default);
            serviceCollection.AddSingleton<IInitializer, Initializer>();
            serviceCollection.AddSingleton<IConfigurationStore, ConfigurationStore>();
        }
    }
}
