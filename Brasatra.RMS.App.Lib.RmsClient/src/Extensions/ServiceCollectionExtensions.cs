/*
 * Registers the client factory as a singleton, so one factory, and the single HttpClient it owns,
 * serves every consumer in the container.
 */
using Brasatra.RMS.App.Lib.RmsClient.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace Brasatra.RMS.App.Lib.RmsClient.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static void AddRmsClient(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<IRmsClientFactory, RmsClientFactory>();
        }
    }
}
