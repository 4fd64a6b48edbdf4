/*
 * Two CO2 converters selected by unit id. Id 0 keeps ppm unchanged; id 1 scales by 0.0001, so 5000
 * ppm shows as 0.5 %.
 */
namespace Brasatra.RMS.App.Client.Tools.UnitConverter.Converters
{
    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.CO2Val, 0)]
    public class CO2UnitConverter_ppm : BaseUnitConverter
    {
        public override string Unit { get; set; } = "ppm";
    }

    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.CO2Val, 1)]
    public class CO2UnitConverter_percent : BaseUnitConverter
    {
        public override float Factor => 0.0001f;
        public override string Unit { get; set; } = "%";
    }
}
