/*
 * Adds a nullable, typed Data payload to the shared status-and-message result shape.
 */
namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.Base
{
    public class BaseDataResultDto<TData> : BaseResultDto
    {
        public TData? Data { get; set; }
    }
}
