/*
 * One alarm schema entry; Name starts as an empty string, so it stays non-null when the JSON omits
 * it.
 */
namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing
{
    public class GetAlarmSchemasResponseItemDto
    {
        public int Id { get; set; }
        public string Name { get; set; } = string.Empty;
    }
}
