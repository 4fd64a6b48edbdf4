/*
 * Checks whether a saved RMS profile can be reached and signed into, then reads groups and alarm
 * schemas through the API client it created. TestRmsConnection first validates the required fields
 * and creates fresh API and device service clients from the factory. It then polls the API until
 * it answers, checks both API versions, and signs in with the cached token or, failing that, with
 * the password. Progress and errors go to RmsConnectionStatus and RmsConnectionSeverity, and any
 * failure becomes an error status instead of an exception. LoadGroups uses the client and token a
 * test leaves behind, so a test has to run on the same instance first.
 */
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Client.ViewModel.Connection;
using Brasatra.RMS.App.Lib.Resources;
using Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing;
using Brasatra.RMS.App.Lib.RmsClient.Dtos.RequestToken;
using Brasatra.RMS.App.Lib.RmsClient.Interfaces;
using System.Net.Sockets;

namespace Brasatra.RMS.App.Client.ViewModel.Extras
{
    /// <summary>Provides RMS connectivity testing and group loading (without Bluetooth).</summary>
    public class RmsConnectionTester : BaseViewModel
    {
        private readonly IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> _localizer;
        private readonly IRmsClientFactory _rmsClientFactory;

        /// <summary>
        /// Null until the first TestRmsConnection call and replaced by each later one; LoadGroups
        /// and LoadAlarmSchemas use it without a null check, so they need a test run first.
        /// </summary>
        private IRmsApiClient? _rmsApi;
        private IRmsDeviceServiceClient? _deviceService;

        /// <summary>Initialises the RMS connection tester.</summary>
        public RmsConnectionTester(IRmsClientFactory rmsClientFactory, IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> localizer)
        {
            _rmsClientFactory = rmsClientFactory;
            _localizer = localizer;
        }

        /// <summary>Human-readable status reported during the RMS connection attempt.</summary>
        public string RmsConnectionStatus
        {
            get { return GetValue<string>()!; }
            set { SetValue(value); }
        }

        /// <summary>MudBlazor severity matching the current connection status message.</summary>
        public Severity RmsConnectionSeverity { get; set; }

        /// <summary>True once the RMS has been reached and matching credentials confirmed.</summary>
        public bool IsConnected { get; set; }

        /// <summary>True while a connection attempt is in progress.</summary>
        public bool IsConnecting
        {
            get { return GetValue<bool>(); }
            // Also signals a change for IsProcessing, because that value is derived from this one
            // and raises no notification of its own.
            set { SetValue(value); OnPropertyChanged(nameof(IsProcessing)); }
        }

        /// <summary>Returns true while <see cref="IsConnecting"/> is set.</summary>
        public bool IsProcessing()
        {
            return IsConnecting;
        }

        /// <summary>
        /// Checks raw TCP connectivity by connecting to host and port from the configuration.
        /// </summary>
        /// <returns>True if the TCP connection succeeds.</returns>
        public static async Task<bool> TestSystemNetworkConnection(RmsConnectionData config)
        {
            try
            {
                // An empty or malformed user URL makes the Uri constructor throw, which the catch
                // turns into false; when the URL has no explicit port, Uri supplies the scheme
                // default, e.g. 443 for an https URL.
                var uri = new Uri(config.RmsUserUrl);
                var host = uri.Host;
                using var tcpClient = new TcpClient();
                await tcpClient.ConnectAsync(host, uri.Port);
                // Only the TCP handshake is checked and no HTTP request is sent, so any service
                // listening on that port yields true.
                return tcpClient.Connected;
            }
            catch { return false; }
        }

        /// <summary>Clears the connection status message.</summary>
        public void ResetConnectionStatus()
        {
            RmsConnectionStatus = string.Empty;
        }

        /// <summary>
        /// Tests the RMS connection via RMS API (User URL) and Device Service (Device URL).
        /// Uses <see cref="IsConnected"/> to indicate success.
        /// </summary>
        public async Task TestRmsConnection(RmsConnectionData config)
        {
            try
            {
                // Both flags are set before anything can throw, so a failed attempt leaves
                // IsConnected false; IsConnecting is cleared after the catch.
                IsConnecting = true;
                IsConnected = false;

                // Runs before any client is created or request sent, and reports the first empty
                // field in the order user URL, device URL, company, user name, password.
                CheckRmsSettings(config);
                ShowRmsStatus(Severity.Info, _localizer["RmsSetup.ConnectToRms"]);
                CreateApiClient(config);
                CreateDeviceServiceClient(config);

                // Each check throws with a localized message that the catch shows as the error
                // status, so the first failing step ends the attempt: reachability, API version at
                // least 1, device service URL, device service version at least 1.
                if (!await WaitForRms()) throw new ApplicationException(_localizer["RmsSetup.RmsConnectionError"]);
                if (await _rmsApi!.GetApiVersion() < 1) throw new ApplicationException(_localizer["RmsSetup.RmsVersionError"]);
                if (!await _deviceService!.ValidateUrl()) throw new ApplicationException(_localizer["RmsSetup.ServiceConnectionError"]);
                if (await _deviceService!.GetApiVersion() < 1) throw new ApplicationException(_localizer["RmsSetup.ServiceVersionError"]);

                ShowRmsStatus(Severity.Info, _localizer["RmsSetup.SigningIn"]);
                await Task.Delay(500);

                // A cached token is tried first so a valid one avoids a password login; ApiLogin
                // runs only if the token is empty or rejected, and it overwrites the token on the
                // passed config.
                bool tokenStatus = false;
                if (!string.IsNullOrEmpty(config.RmsApiToken))
                {
                    tokenStatus = await _rmsApi!.LanPairingTestLoginToken(config.RmsApiToken);
                }
                string login = string.Empty;
                if (!tokenStatus)
                {
                    login = await ApiLogin(config);
                }
                // ApiLogin returns the server's status text, so success here means the token test
                // passed or the status was exactly OK; any other status text is shown as the
                // error.
                if (tokenStatus || login == "OK")
                {
                    IsConnected = true;
                    ShowRmsStatus(Severity.Success, _localizer["RmsSetup.RmsConnected"]);
                    await Task.Delay(500);
                }
                else
                {
                    ShowRmsStatus(Severity.Error, login ?? _localizer["RmsSetup.LoginError"]);
                }
            }
            catch (Exception ex)
            {
                ShowRmsStatus(Severity.Error, ex.Message);
            }

            // Placed after the try/catch so it also runs when a step throws, since every exception
            // type is caught above.
            IsConnecting = false;
        }

        /// <summary>Retrieves available wLog groups from the connected RMS.</summary>
        public async Task<ICollection<GetGroupsResponseItemDto>> LoadGroups(RmsConnectionData config)
        {
            // Sends the token stored on config, which TestRmsConnection may just have renewed
            // through ApiLogin.
            return await _rmsApi!.LanPairingGetGroups(new GetGroupsRequestDto { Token = config.RmsApiToken });
        }

        /// <summary>Retrieves available alarm schemas from the connected RMS, including the "None" option at index 0.</summary>
        private async Task<List<AlarmSchema>> LoadAlarmSchemas(RmsConnectionData config)
        {
            var result = (await _rmsApi!.LanPairingGetAlarmSchemas(new GetAlarmSchemasRequestDto
            {
                Token = config.RmsApiToken
            })).Select(x => new AlarmSchema { Id = x.Id, Name = x.Name }).ToList();
            // The placeholder gets Id 0 and index 0, ahead of the server's schemas, which keep the
            // order they arrived in.
            result.Insert(0, new AlarmSchema { Id = 0, Name = _localizer["RmsPairing.NoAlarmSchema"] });
            return result;
        }

        private void CheckRmsSettings(RmsConnectionData config)
        {
            if (string.IsNullOrWhiteSpace(config.RmsUserUrl))
                throw new ApplicationException(_localizer["RmsSetup.NoRmsUrlEntered"]);
            if (string.IsNullOrWhiteSpace(config.RmsDeviceUrl))
                throw new ApplicationException(_localizer["RmsSetup.NoDeviceUrlEntered"]);
            if (string.IsNullOrWhiteSpace(config.RmsCompany))
                throw new ApplicationException(_localizer["RmsSetup.NoCompanyEntered"]);
            if (string.IsNullOrWhiteSpace(config.RmsUserName))
                throw new ApplicationException(_localizer["RmsSetup.NoUserNameEntered"]);
            if (string.IsNullOrWhiteSpace(config.RmsPassword))
                throw new ApplicationException(_localizer["RmsSetup.NoPasswordEntered"]);
        }

        /// <summary>
        /// Waits one second before each probe, so even a reachable RMS takes about a second. With
        /// the default of 30 the loop stops once the deadline has passed, giving at most about 30
        /// probes, and fewer when probes are slow. The first successful probe returns true.
        /// </summary>
        private async Task<bool> WaitForRms(int maxWaitSeconds = 30)
        {
            var maxWait = DateTime.UtcNow.AddSeconds(maxWaitSeconds);
            do
            {
                await Task.Delay(TimeSpan.FromSeconds(1));
                if (await _rmsApi!.TestGetRequestTokenEndpoint()) return true;
            } while (DateTime.UtcNow < maxWait);
            return false;
        }

        private async Task<string> ApiLogin(RmsConnectionData config)
        {
            var requestToken = new RequestTokenRequestDto
            {
                CompanyName = config.RmsCompany!,
                Username = config.RmsUserName!,
                Password = config.RmsPassword!,
                RequestType = "AllOfUser"
            };
            var response = await _rmsApi!.RequestTokenPostLogin(requestToken);
            // A null response is reported as the localized login error instead of a status text.
            if (response == null) return _localizer["RmsSetup.LoginError"];

            // A failed or token-less response clears the stored token, so an old one does not stay
            // on the profile.
            if (response.Status == "OK" && response.Token != null)
            {
                config.RmsApiToken = response.Token;
            }
            else
            {
                config.RmsApiToken = string.Empty;
            }
            return response.Status ?? _localizer["RmsSetup.LoginError"];
        }

        private void ShowRmsStatus(Severity severity, string status)
        {
            RmsConnectionSeverity = severity;
            RmsConnectionStatus = status;
        }

        private void CreateApiClient(RmsConnectionData config)
        {
            _rmsApi = _rmsClientFactory.CreateApiClient(config.RmsUserUrl);
        }

        private void CreateDeviceServiceClient(RmsConnectionData config)
        {
            _deviceService = _rmsClientFactory.CreateDeviceServiceClient(config.RmsDeviceUrl);
        }
    }
}
