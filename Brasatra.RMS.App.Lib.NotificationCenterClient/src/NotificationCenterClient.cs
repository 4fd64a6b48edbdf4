/*
 * Posts an email as JSON to a notification service, for one receiver per call, and reports success
 * from the response status.
 */
using Brasatra.RMS.App.Lib.NotificationCenterClient.Interfaces;
using System.Net.Http.Json;

namespace Brasatra.RMS.App.Lib.NotificationCenterClient
{
    public class NotificationCenterClient : INotificationCenterClient
    {
        /// <summary>
        /// Request body; SendEmail puts its single receiver into a one-element Receivers list.
        /// </summary>
        private class NotificationCenterMessage
        {
            public string CompanyLicense { get; set; } = string.Empty;
            public string Subject { get; set; } = string.Empty;
            public string Message { get; set; } = string.Empty;
            public List<string> Receivers { get; set; } = [];
        }

        private readonly HttpClient _httpClient;
        private readonly string _license;

        public NotificationCenterClient(HttpClient httpClient, string notificationCenterUrl, string license)
        {
            _httpClient = httpClient;
            _license = license;
            EmailEndpoint = notificationCenterUrl.TrimEnd('/') + "/api/Email";
        }

        private string EmailEndpoint { get; }

        public async Task<bool> SendEmail(string receiver, string subject, string message)
        {
            var messageToSend = new NotificationCenterMessage()
            {
                Subject = subject,
                Message = message,
                CompanyLicense = _license,
                Receivers = new List<string>() { receiver }
            };

            var response = await _httpClient.PostAsJsonAsync(EmailEndpoint, messageToSend);

            // True only for a 2xx status; transport failures throw rather than return false.
            return response.IsSuccessStatusCode;
        }
    }
}
