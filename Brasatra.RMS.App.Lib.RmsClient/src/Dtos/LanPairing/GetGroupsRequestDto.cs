/*
 * Request for "GetGroups", sent to the LAN pairing endpoint with only a token.
 */
using Brasatra.RMS.App.Lib.RmsClient.Dtos.Base;

namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing
{
    public class GetGroupsRequestDto : BaseTokenCommandRequestDto
    {
        public override string Command => "GetGroups";
    }
}
