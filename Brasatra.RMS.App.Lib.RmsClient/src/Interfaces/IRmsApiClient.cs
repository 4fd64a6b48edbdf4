/*
 * Calls against the RMS web API: an endpoint reachability check, the API version, event lookup,
 * login for a token, and the LAN pairing commands. The event and pairing methods take request
 * objects that carry a token and return null when the reply body is JSON null. The three probes
 * (TestGetRequestTokenEndpoint, GetApiVersion, LanPairingTestLoginToken) report failure as false
 * or 0 instead of throwing.
 */
using Brasatra.RMS.App.Lib.RmsClient.Dtos.Event;
using Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing;
using Brasatra.RMS.App.Lib.RmsClient.Dtos.RequestToken;

namespace Brasatra.RMS.App.Lib.RmsClient.Interfaces
{
    public interface IRmsApiClient
    {
        Task<bool> TestGetRequestTokenEndpoint();
        Task<int> GetApiVersion();
        Task<GetEventResponseDto?> EventsGetEvent(GetEventRequestDto eventRequest);
        Task<RequestTokenResponseDto?> RequestTokenPostLogin(RequestTokenRequestDto tokenRequest);

        Task<ICollection<GetGroupsResponseItemDto>?> LanPairingGetGroups(GetGroupsRequestDto getGroupsRequest);
        Task<ICollection<GetAlarmSchemasResponseItemDto>?> LanPairingGetAlarmSchemas(GetAlarmSchemasRequestDto getAlarmSchemasRequest);
        Task<StartPairingResponseDto?> LanPairingStartPairing(StartPairingRequestDto startPairingRequest);
        Task<GetPairingStatusResponseDto?> LanPairingGetStatus(GetPairingStatusRequestDto pairingStatusRequest);
        Task<AddDeviceResponseDto?> LanPairingAddDevice(AddDeviceRequestDto addDeviceRequest);
        /// <summary>
        /// Takes the raw token string instead of a request DTO and wraps it in the ValidateToken
        /// command.
        /// </summary>
        Task<bool> LanPairingTestLoginToken(string token);
    }
}
