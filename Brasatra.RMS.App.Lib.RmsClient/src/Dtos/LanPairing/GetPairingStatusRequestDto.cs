/*
 * Request for the "GetStatus" command, identifying a pairing by the same Serial and PairingId
 * fields that AddDevice sends.
 */
using Brasatra.RMS.App.Lib.RmsClient.Dtos.Base;

namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing
{
    public class GetPairingStatusRequestDto : BaseTokenCommandRequestDto
    {
        public override string Command => "GetStatus";
        public uint Serial { get; set; }
        public int PairingId { get; set; }
    }
}
