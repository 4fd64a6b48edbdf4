/*
 * Hands out clients that all share the one HttpClient made with the factory, each keeping its own
 * address and license.
 */
using Brasatra.RMS.App.Lib.NotificationCenterClient.Interfaces;

namespace Brasatra.RMS.App.Lib.NotificationCenterClient
{
    public class NotificationCenterClientFactory : INotificationCenterClientFactory
    {
        private readonly HttpClient _httpClient;

        public NotificationCenterClientFactory()
        {
            _httpClient = new HttpClient();
        }

        public INotificationCenterClient CreateNotificationCenterClient(string url, string license)
        {
            // Nothing is cached; each call builds a new client.
            return new NotificationCenterClient(_httpClient, url, license);
        }
    }
}
