/*
 * AddDevice result: status and message plus the DeviceId the server returns.
 */
using Brasatra.RMS.App.Lib.RmsClient.Dtos.Base;

namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing
{
    public class AddDeviceResponseDto : BaseResultDto
    {
        public int DeviceId { get; set; }
    }
}
