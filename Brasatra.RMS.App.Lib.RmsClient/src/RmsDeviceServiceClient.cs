/*
 * Probes a device service through the factory's shared HttpClient, using two GET endpoints built
 * once in the constructor from the base URL. ValidateUrl and GetApiVersion turn every failure into
 * false or 0, while GetTimeString lets exceptions through to the caller.
 */
using Brasatra.RMS.App.Lib.RmsClient.Interfaces;

namespace Brasatra.RMS.App.Lib.RmsClient
{
    internal class RmsDeviceServiceClient : IRmsDeviceServiceClient
    {
        private readonly HttpClient _httpClient;

        #region Constructors

        public RmsDeviceServiceClient(HttpClient client, string deviceServiceUrl)
        {
            _httpClient = client;
            // Trailing slashes are trimmed so each path is joined with exactly one slash; a null
            // URL throws here.
            GetTimeStringEndpoint = deviceServiceUrl.TrimEnd('/') + "/DeviceService/GetTimeString";
            GetApiVersionEndpoint = deviceServiceUrl.TrimEnd('/') + "/DeviceService/GetApiVersion";
        }
        #endregion

        #region Properties

        private string GetTimeStringEndpoint { get; init; }
        private string GetApiVersionEndpoint { get; init; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Uses the time endpoint as the probe and counts the URL as valid only on a 2xx status;
        /// exceptions yield false.
        /// </summary>
        public async Task<bool> ValidateUrl()
        {
            try
            {
                using var response = await _httpClient.GetAsync(GetTimeStringEndpoint);
                return response.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Same parsing as RmsApiClient.GetApiVersion: a non-numeric body or any failure gives 0.
        /// </summary>
        public async Task<int> GetApiVersion()
        {
            try
            {
                var response = await _httpClient.GetStringAsync(GetApiVersionEndpoint);
                return int.TryParse(response, out var version) ? version : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// GetStringAsync throws HttpRequestException on a non-2xx status, so unlike the two probes
        /// above, errors reach the caller.
        /// </summary>
        public async Task<string> GetTimeString()
        {
            return await _httpClient.GetStringAsync(GetTimeStringEndpoint);
        }

        #endregion
    }
}
