/*
 * Request for the "GetEvent" command, posted with a token and the event id to the events endpoint.
 */
using Brasatra.RMS.App.Lib.RmsClient.Dtos.Base;

namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.Event
{
    public class GetEventRequestDto : BaseTokenCommandRequestDto
    {
        public override string Command => "GetEvent";
        public int EventId { get; set; }
    }
}
