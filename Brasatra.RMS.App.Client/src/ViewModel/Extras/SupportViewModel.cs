/*
 * Validates a support request typed by the user and mails it, with the app version, to the
 * receiver in SupportSettings through a notification center client. RequestSupport checks the
 * email address and the message length, then calls SendMail. SendMail creates the client, sends
 * the body built by GenerateMessage and maps any exception to false. The outcome is reported
 * through StatusMessage, while DisableSendButton and IsSending let the view block repeat sends.
 */
using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.Tools.Support;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.App.Lib.NotificationCenterClient.Interfaces;
using Brasatra.RMS.App.Lib.Resources;
using System.Net.Mail;
using System.Text;

namespace Brasatra.RMS.App.Client.ViewModel.Extras
{
    /// <summary>Manages the support request form: validation and email sending.</summary>
    public class SupportViewModel
    {
        private readonly IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> _localizer;
        private readonly SupportSettings _settings;
        private readonly IDevicePlatformService _platformService;
        private readonly INotificationCenterClientFactory _notificationCenterClientFactory;

        /// <summary>Email address entered by the user.</summary>
        public string SenderEmail { get; set; } = string.Empty;
        /// <summary>Free-text message entered by the user.</summary>
        public string Message { get; set; } = string.Empty;
        /// <summary>Status or error message displayed after a send attempt.</summary>
        public string StatusMessage { get; set; } = string.Empty;
        /// <summary>Initialises the support view model.</summary>
        public SupportViewModel(IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> localizer, SupportSettings settings, IDevicePlatformService platformService, INotificationCenterClientFactory notificationCenterClientFactory)
        {
            _localizer = localizer;
            _settings = settings;
            _platformService = platformService;
            _notificationCenterClientFactory = notificationCenterClientFactory;
        }

        /// <summary>True when the send button should be disabled (e.g. after a successful send).</summary>
        public bool DisableSendButton { get; set; }
        /// <summary>True while the support email is being sent.</summary>
        public bool IsSending { get; set; }

        /// <summary>Validates input fields and sends the support email if everything is valid.</summary>
        public async Task RequestSupport()
        {
            var email = SenderEmail;
            // MailAddress throws on a null, empty or malformed address; the catch blanks the local
            // copy so the single check below rejects all of these.
            try { new MailAddress(email); } catch { email = string.Empty; }

            if (string.IsNullOrWhiteSpace(email))
            {
                StatusMessage = _localizer["Support.EmailInvalid"];
                return;
            }

            // The message must be 3 to 1000 characters long: "ab" is rejected, a 1000-character
            // text passes and 1001 characters hit the too-long branch. Whitespace-only text of any
            // length counts as empty.
            if (string.IsNullOrWhiteSpace(Message) || Message.Length < 3)
            {
                StatusMessage = _localizer["Support.MessageInvalid"];
                return;
            }
            if (Message.Length > 1000)
            {
                StatusMessage = _localizer["Support.MessageToLong"];
                return;
            }

            StatusMessage = string.Empty;
            // Disabled before the send is awaited so a second click cannot start another mail; it
            // stays disabled after success and is re-enabled only on failure, which allows a
            // retry.
            DisableSendButton = true;

            if (await SendMail())
            {
                StatusMessage = _localizer["Support.Success"];
            }
            else
            {
                StatusMessage = _localizer["Support.Error"];
                DisableSendButton = false;
            }
        }

        private async Task<bool> SendMail()
        {
            try
            {
                IsSending = true;
                // A new client is built for each send from the configured URL and license; its
                // bool result is the success flag, and an exception from creating or sending
                // counts as failure.
                return await _notificationCenterClientFactory.CreateNotificationCenterClient(_settings.NotificationCenterUrl, _settings.NotificationCenterLicense).SendEmail(_settings.SupportReceiver, "RMS-App Support", GenerateMessage());
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Runs after both return paths, so IsSending is cleared even after an exception.
                IsSending = false;
            }
        }

        private string GenerateMessage()
        {
            var sb = new StringBuilder();

            // The body has four parts in fixed order: the app version line, the sender address as
            // typed, a "Message:" label and the message text.
            sb.Append("Version: ").AppendLine(_platformService.GetAppVersion());
            sb.Append("Email: ").AppendLine(SenderEmail);

            sb.AppendLine("Message:");
            sb.AppendLine(Message);

            return sb.ToString();
        }
    }
}
