/*
 * Barometric-pressure converters keyed by unit id, with hPa as the base. Id 0 keeps hPa; the
 * others multiply by a fixed factor with no offset.
 */
namespace Brasatra.RMS.App.Client.Tools.UnitConverter.Converters
{
    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.Pressure, 0)]
    public class PressureUnitConverter_hPa : BaseUnitConverter
    {
        public override string Unit { get; set; } = "hPa";
    }

    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.Pressure, 1)]
    public class PressureUnitConverter_inHG : BaseUnitConverter
    {
        /// <summary>
        /// 1013.25 hPa times 0.02952998 gives about 29.92 inch HG.
        /// </summary>
        public override float Factor => 0.02952998f;
        public override string Unit { get; set; } = "inch HG";
    }

    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.Pressure, 2)]
    public class PressureUnitConverter_PSI : BaseUnitConverter
    {
        /// <summary>
        /// 1013.25 hPa times 0.014503774 gives about 14.70 PSI.
        /// </summary>
        public override float Factor => 0.014503774f;
        public override string Unit { get; set; } = "PSI";
    }

    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.Pressure, 3)]
    public class PressureUnitConverter_Pa : BaseUnitConverter
    {
        /// <summary>
        /// One hPa is 100 Pa, so 1013.25 hPa becomes 101325 Pa.
        /// </summary>
        public override float Factor => 100f;
        public override string Unit { get; set; } = "Pa";
    }
}
