/*
 * Creates API clients and device service clients for a given base URL.
 */
namespace Brasatra.RMS.App.Lib.RmsClient.Interfaces
{
    public interface IRmsClientFactory
    {
        IRmsApiClient CreateApiClient(string url);
        IRmsDeviceServiceClient CreateDeviceServiceClient(string url);
    }
}
