/*
 * Implements the RMS API calls over a shared HttpClient, building one endpoint URL per server
 * handler from the base URL. Each command is posted as JSON, and the reply body is read back as
 * JSON into the matching DTO. All LAN pairing commands go to one endpoint and are told apart by
 * their Command field. The probe methods catch every exception and return false or 0; the DTO
 * methods let network and JSON errors through and do not check the HTTP status code.
 */
using Brasatra.RMS.App.Lib.RmsClient.Dtos.Event;
using Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing;
using Brasatra.RMS.App.Lib.RmsClient.Dtos.RequestToken;
using System.Net.Http.Json;
using Brasatra.RMS.App.Lib.RmsClient.Dtos.Base;
using Brasatra.RMS.App.Lib.RmsClient.Interfaces;

namespace Brasatra.RMS.App.Lib.RmsClient
{
    internal class RmsApiClient : IRmsApiClient
    {
        /// <summary>
        /// Supplied by the factory and shared with other clients; this class never disposes it.
        /// </summary>
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Trailing slashes are trimmed before each path is appended, so a base of "base/" and one
        /// of "base" both give "base/API/Events.ashx". A null rmsUrl throws NullReferenceException
        /// here.
        /// </summary>
        public RmsApiClient(HttpClient client, string rmsUrl)
        {
            _httpClient = client;
            EventsEndpoint = rmsUrl.TrimEnd('/') + "/API/Events.ashx";
            RequestTokenEndpoint = rmsUrl.TrimEnd('/') + "/API/RequestToken.ashx";
            LanPairingEndpoint = rmsUrl.TrimEnd('/') + "/API/LanPairing.ashx";
            ApiVersionEndpoint = rmsUrl.TrimEnd('/') + "/API/ApiVersion.ashx";
        }

        #region Properties

        private string EventsEndpoint { get; }
        private string RequestTokenEndpoint { get; }
        private string LanPairingEndpoint { get; }
        private string ApiVersionEndpoint { get; init; }

        #endregion

        #region Public Methods

        /// <summary>
        /// GETs the token endpoint and reports only whether the status code is 2xx; any exception,
        /// such as an unreachable host or a timeout, yields false. The response is disposed by the
        /// using declaration.
        /// </summary>
        public async Task<bool> TestGetRequestTokenEndpoint()
        {
            try
            {
                using var response = await _httpClient.GetAsync(RequestTokenEndpoint);
                return response.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// GetStringAsync throws on a non-2xx status, which the catch turns into 0. The body is
        /// parsed as an int, with surrounding whitespace accepted, so " 3\n" gives 3 and "v2" gives
        /// 0. A failure is therefore indistinguishable from version 0.
        /// </summary>
        public async Task<int> GetApiVersion()
        {
            try
            {
                var response = await _httpClient.GetStringAsync(ApiVersionEndpoint);
                return int.TryParse(response, out var version) ? version : 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Reads the reply as JSON whatever its status code: a body that is not valid JSON throws
        /// JsonException, and a literal null returns null.
        /// </summary>
        public async Task<GetEventResponseDto?> EventsGetEvent(GetEventRequestDto eventRequest)
        {
            var response = await _httpClient.PostAsJsonAsync(EventsEndpoint, eventRequest);
            return await response.Content.ReadFromJsonAsync<GetEventResponseDto>();
        }

        /// <summary>
        /// Same post-then-read steps as EventsGetEvent against the token endpoint, with the
        /// credentials in the JSON body.
        /// </summary>
        public async Task<RequestTokenResponseDto?> RequestTokenPostLogin(RequestTokenRequestDto tokenRequest)
        {
            var response = await _httpClient.PostAsJsonAsync(RequestTokenEndpoint, tokenRequest);
            return await response.Content.ReadFromJsonAsync<RequestTokenResponseDto>();
        }


        /// <summary>
        /// The reply must be a JSON array; System.Text.Json fills the ICollection with a List.
        /// </summary>
        public async Task<ICollection<GetGroupsResponseItemDto>?> LanPairingGetGroups(GetGroupsRequestDto getGroupsRequest)
        {
            var response = await _httpClient.PostAsJsonAsync(LanPairingEndpoint, getGroupsRequest);
            return await response.Content.ReadFromJsonAsync<ICollection<GetGroupsResponseItemDto>>();
        }

        /// <summary>
        /// Same steps as LanPairingGetGroups, with the alarm schema command and item type.
        /// </summary>
        public async Task<ICollection<GetAlarmSchemasResponseItemDto>?> LanPairingGetAlarmSchemas(GetAlarmSchemasRequestDto getAlarmSchemasRequest)
        {
            var response = await _httpClient.PostAsJsonAsync(LanPairingEndpoint, getAlarmSchemasRequest);
            return await response.Content.ReadFromJsonAsync<ICollection<GetAlarmSchemasResponseItemDto>>();
        }

        /// <summary>
        /// Posts StartPairing to the shared pairing endpoint and reads the reply object.
        /// </summary>
        public async Task<StartPairingResponseDto?> LanPairingStartPairing(StartPairingRequestDto startPairingRequest)
        {
            var response = await _httpClient.PostAsJsonAsync(LanPairingEndpoint, startPairingRequest);
            return await response.Content.ReadFromJsonAsync<StartPairingResponseDto>();
        }
        /// <summary>
        /// Posts GetStatus with the serial and pairing id and reads the status object, including
        /// any device Config.
        /// </summary>
        public async Task<GetPairingStatusResponseDto?> LanPairingGetStatus(GetPairingStatusRequestDto pairingStatusRequest)
        {
            var response = await _httpClient.PostAsJsonAsync(LanPairingEndpoint, pairingStatusRequest);
            return await response.Content.ReadFromJsonAsync<GetPairingStatusResponseDto>();
        }

        /// <summary>
        /// Posts the full device configuration and reads back the assigned DeviceId.
        /// </summary>
        public async Task<AddDeviceResponseDto?> LanPairingAddDevice(AddDeviceRequestDto addDeviceRequest)
        {
            var response = await _httpClient.PostAsJsonAsync(LanPairingEndpoint, addDeviceRequest);
            return await response.Content.ReadFromJsonAsync<AddDeviceResponseDto>();
        }

        /// <summary>
        /// Only a Status of exactly "OK" counts as valid; the == comparison is ordinal and
        /// case-sensitive, so "ok" gives false. A null reply, a non-JSON body or any network error
        /// also gives false.
        /// </summary>
        public async Task<bool> LanPairingTestLoginToken(string token)
        {
            try
            {
                var request = new ValidateTokenRequestDto()
                {
                    Token = token
                };

                var response = await _httpClient.PostAsJsonAsync(LanPairingEndpoint, request);
                var result = await response.Content.ReadFromJsonAsync<BaseResultDto>();
                return result?.Status == "OK";
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
