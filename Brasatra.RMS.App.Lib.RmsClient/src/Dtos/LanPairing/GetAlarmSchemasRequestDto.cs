/*
 * Request for "GetAlarmSchemas"; it carries only the command name and token, and the reply is a
 * list of schema ids and names.
 */
using Brasatra.RMS.App.Lib.RmsClient.Dtos.Base;

namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing
{
    public class GetAlarmSchemasRequestDto : BaseTokenCommandRequestDto
    {
        public override string Command => "GetAlarmSchemas";
    }
}
