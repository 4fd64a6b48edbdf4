/*
 * Request for "ValidateToken"; LanPairingTestLoginToken builds it with only the token set.
 */
using Brasatra.RMS.App.Lib.RmsClient.Dtos.Base;

namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing
{
    public class ValidateTokenRequestDto : BaseTokenCommandRequestDto
    {
        public override string Command => "ValidateToken";
    }
}
