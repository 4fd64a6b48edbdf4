/*
 * Toolbar toggle flags the line chart keeps and sends each draw.
 */
namespace Brasatra.RMS.App.Lib.Charts
{
    internal class LineChartOptionsInternal
    {
        public bool ShowAlarmZones { get; set; }
        public bool BiggerToolboxIcons { get; set; }
    }
}
