/*
 * Status and Message shared by results; LanPairingTestLoginToken treats only a Status of "OK" as
 * success.
 */
namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.Base
{
    public class BaseResultDto 
    {
        public string? Status { get; set; }
        public string? Message { get; set; }
    }
}
