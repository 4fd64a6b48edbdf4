/*
 * StartPairing result with Status and Message, which it does not inherit from BaseResultDto, plus
 * a PairingId and a UserCode.
 */
namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing
{
    public class StartPairingResponseDto
    {
        public string? Status { get; set; }
        public string? Message { get; set; }
        public int PairingId { get; set; }
        public int UserCode { get; set; }
    }
}
