/*
 * Holds the notification-center and receiver settings and loads them in two stages: first from the
 * local configuration store, then from a remote JSON file. Both stages write into one shared
 * instance. Callers of LoadSupportSettings get the stored values at once and may see them replaced
 * later, when the download completes. The license is decrypted as it is copied in, while the
 * downloaded object is written back to the store still in its encrypted form.
 */
using Brasatra.RMS.App.Client.Tools.Firmware;
using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;
using Brasatra.RMS.Utilities.TPL;
using System.Net.Http.Json;

namespace Brasatra.RMS.App.Client.Tools.Support
{
    public class SupportSettings
    {
        public string NotificationCenterUrl { get; set; } = string.Empty;

        public string NotificationCenterLicense { get; set; } = string.Empty;

        public string SupportReceiver { get; set; } = string.Empty;

        public string ExceptionReceiver { get; set; } = string.Empty;

        public static SupportSettings LoadSupportSettings(IConfigurationStore store, RemoteSettingsUrls remoteSettingsUrls, HttpClient httpClient = null)
        {
            var supportSettings = new SupportSettings();
            // RunSync waits only for the store read. The download continuation is attached but not
            // returned, so it can still be running after this method returns and update
            // supportSettings later.
            AsyncHelper.RunSync(() =>
            {
                var task = LoadFromStore(supportSettings, store);
                // Load from store should be already completed.
                // If a new version should be available it will be downloaded 
                task.ContinueWith(async _ => await DownloadFromServer(supportSettings, store, remoteSettingsUrls, httpClient), TaskContinuationOptions.ExecuteSynchronously);
                return task;
            });

            return supportSettings;
        }

        private static async Task LoadFromStore(SupportSettings supportSettings, IConfigurationStore store)
        {
            var tmp = await store.ReadConfigurationObject<SupportSettings>(null);
            // A null result leaves the default empty strings in place.
            if (tmp != null)
            {
                supportSettings.NotificationCenterUrl = tmp.NotificationCenterUrl;
                supportSettings.NotificationCenterLicense = DecryptNotificationCenterLicense(tmp.NotificationCenterLicense);
                supportSettings.SupportReceiver = tmp.SupportReceiver;
                supportSettings.ExceptionReceiver = tmp.ExceptionReceiver;
            }
        }

        private static async Task DownloadFromServer(SupportSettings supportSettings, IConfigurationStore store, RemoteSettingsUrls remoteSettingsUrls, HttpClient httpClient)
        {
            // Any exception from the request, the decryption or the store write ends in the empty
            // catch. The values already loaded from the store then stay unchanged.
            try
            {

                var url = remoteSettingsUrls?.SupportSettingsFileUrl;
                var server = await (httpClient ?? new HttpClient()).GetFromJsonAsync<SupportSettings>(url);
                if (server != null)
                {
                    supportSettings.NotificationCenterUrl = server.NotificationCenterUrl;
                    supportSettings.NotificationCenterLicense = DecryptNotificationCenterLicense(server.NotificationCenterLicense);
                    supportSettings.SupportReceiver = server.SupportReceiver;
                    supportSettings.ExceptionReceiver = server.ExceptionReceiver;
                    // Stores the server object as received, so the license stays encrypted in the
                    // store and LoadFromStore decrypts it again next time.
                    await store.WriteConfigurationObject(server);
                }
            }
            catch (Exception)
            {
            }
        }

        private static string DecryptNotificationCenterLicense(string license)
        {
            try
            {
                // Maps both a null result and any exception to an empty string. After either load
                // stage, NotificationCenterLicense is therefore never null.
                return NotificationCenterLicenseDecryptor.DecryptLicense(license) ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
