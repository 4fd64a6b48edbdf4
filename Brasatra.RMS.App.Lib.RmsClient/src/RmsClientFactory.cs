/*
 * Owns one HttpClient, created in the constructor, and passes it to every client it creates, so
 * all clients share it and depend on the factory's lifetime. Disposing the factory disposes that
 * HttpClient, after which calls through clients created earlier fail.
 */
using Brasatra.RMS.App.Lib.RmsClient.Interfaces;

namespace Brasatra.RMS.App.Lib.RmsClient
{
    internal class RmsClientFactory : IRmsClientFactory, IDisposable
    {
        private readonly HttpClient _httpClient;

        public RmsClientFactory()
        {
            _httpClient = new HttpClient();
        }

        public void Dispose()
        {
            _httpClient.Dispose();
        }

        public IRmsApiClient CreateApiClient(string url)
        {
            return new RmsApiClient(_httpClient, url);
        }

        public IRmsDeviceServiceClient CreateDeviceServiceClient(string url)
        {
            return new RmsDeviceServiceClient(_httpClient, url);
        }
    }
}
