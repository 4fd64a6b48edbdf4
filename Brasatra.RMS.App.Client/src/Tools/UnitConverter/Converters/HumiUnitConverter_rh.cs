/*
 * A single relative-humidity converter at id 0 that leaves values unchanged and appends the %rh
 * unit.
 */
namespace Brasatra.RMS.App.Client.Tools.UnitConverter.Converters
{
    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.RHFlex, 0)]
    public class HumiUnitConverter_rh : BaseUnitConverter
    {
        public override string Unit { get; set; } = "%rh";
    }
}
