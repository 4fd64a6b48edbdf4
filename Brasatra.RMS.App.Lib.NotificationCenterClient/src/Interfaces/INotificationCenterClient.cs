/*
 * Contract for sending one email and reporting whether it succeeded.
 */
namespace Brasatra.RMS.App.Lib.NotificationCenterClient.Interfaces
{
    public interface INotificationCenterClient
    {
        Task<bool> SendEmail(string receiver, string subject, string message);
    }
}
