/*
 * Request for "StartPairing" for the device with the given serial, posted with a token to the LAN
 * pairing endpoint.
 */
using Brasatra.RMS.App.Lib.RmsClient.Dtos.Base;

namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing
{
    public class StartPairingRequestDto : BaseTokenCommandRequestDto
    {
        public override string Command => "StartPairing";
        public uint Serial { get; set; }
    }
}
