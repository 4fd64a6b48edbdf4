/*
 * Temperature converters shared by the TempFlex, Dewpoint and T50 types, so one unit id selects
 * the same scale for all three. Id 0 keeps °C unchanged.
 */
namespace Brasatra.RMS.App.Client.Tools.UnitConverter.Converters
{
    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.TempFlex, 0)]
    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.Dewpoint, 0)]
    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.T50, 0)]
    public class TempUnitConverter_C : BaseUnitConverter
    {
        public override string Unit { get; set; } = "°C";
    }

    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.TempFlex, 1)]
    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.Dewpoint, 1)]
    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.T50, 1)]
    public class TempUnitConverter_F : BaseUnitConverter
    {
        /// <summary>
        /// Both factor and offset apply: 20 °C gives 20 × 1.8 + 32 = 68 °F. ToMetric reverses it as
        /// (68 − 32) / 1.8 = 20, and IsMetric is false.
        /// </summary>
        public override float Factor => 1.8f;
        public override float Offset => 32f;
        public override string Unit { get; set; } = "°F";
    }
}
