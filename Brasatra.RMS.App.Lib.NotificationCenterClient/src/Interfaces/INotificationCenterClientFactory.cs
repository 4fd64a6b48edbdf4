/*
 * Creates email clients bound to a service address and license.
 */
namespace Brasatra.RMS.App.Lib.NotificationCenterClient.Interfaces
{
    public interface INotificationCenterClientFactory
    {
        INotificationCenterClient CreateNotificationCenterClient(string url, string license);
    }
}
