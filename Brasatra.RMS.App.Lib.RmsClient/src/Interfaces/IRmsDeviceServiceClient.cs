/*
 * Calls against a device service: a URL check, its API version and its time string.
 */
namespace Brasatra.RMS.App.Lib.RmsClient.Interfaces
{
    public interface IRmsDeviceServiceClient
    {
        Task<bool> ValidateUrl();
        Task<int> GetApiVersion();
        Task<string> GetTimeString();
    }
}
