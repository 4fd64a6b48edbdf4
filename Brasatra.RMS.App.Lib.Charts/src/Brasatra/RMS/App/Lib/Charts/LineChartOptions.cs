/*
 * Holds the lines, the warning and alarm thresholds, the toolbox switches and the text entries
 * that the line chart passes to the script on each draw.
 */
namespace Brasatra.RMS.App.Lib.Charts
{
    public class LineChartOptions
    {
        public bool ShowExportToCsvToolboxButton { get; set; }
        /// <summary>
        /// True once any threshold is set, e.g. only WarnHigh = 80 makes it true.
        /// </summary>
        public bool ShowAlarmZonesToolboxButton => WarnLow is not null || WarnHigh is not null || AlarmLow is not null || AlarmHigh is not null;
        public double? WarnLow { get; set; }
        public double? WarnHigh { get; set; }
        public double? AlarmLow { get; set; }
        public double? AlarmHigh { get; set; }
        public ICollection<LineData> Lines { get; set; } = new List<LineData>();
        public Dictionary<string, string> LanguageData { get; set; } = new();

        public record LineData
        {
            public string Name { get; set; } = string.Empty;

            public double?[][] Data { get; set; } = [];

            public string? Step { get; set; }
        }
    }
}
