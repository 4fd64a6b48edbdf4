/*
 * Result of GetEvent whose Data is typed as object, so System.Text.Json reads it as a JsonElement.
 */
using Brasatra.RMS.App.Lib.RmsClient.Dtos.Base;

namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.Event
{
    public class GetEventResponseDto : BaseDataResultDto<object>
    {
    }
}
