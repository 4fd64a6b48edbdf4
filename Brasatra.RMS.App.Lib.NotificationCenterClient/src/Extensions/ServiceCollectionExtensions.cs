/*
 * Registers the email client factory as a singleton, so every resolution from one container gets
 * the same factory and the one HttpClient it holds.
 */
using Microsoft.Extensions.DependencyInjection;
using Brasatra.RMS.App.Lib.NotificationCenterClient.Interfaces;

namespace Brasatra.RMS.App.Lib.NotificationCenterClient.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static void AddNotificationCenterClient(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddSingleton<INotificationCenterClientFactory, NotificationCenterClientFactory>();
        }
    }
}
