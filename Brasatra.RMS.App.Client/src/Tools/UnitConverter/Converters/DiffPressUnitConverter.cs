/*
 * Differential-pressure converters keyed by unit ids 0 to 7. Pa at id 0 has factor 1, so readings
 * arrive in pascals and every other unit multiplies by a fixed factor with no offset. ToMetric
 * divides by the same factor to reverse it.
 */
namespace Brasatra.RMS.App.Client.Tools.UnitConverter.Converters
{
    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.DifferentialPressure, 7)]
    public class DiffPressUnitConverter_gcm2 : BaseUnitConverter
    {
        /// <summary>
        /// 100 Pa times 0.01019716 gives about 1.02 g/cm2.
        /// </summary>
        public override float Factor => 0.01019716f;
        public override string Unit { get; set; } = "g/cm2";
    }

    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.DifferentialPressure, 1)]
    public class DiffPressUnitConverter_inH2O : BaseUnitConverter
    {
        /// <summary>
        /// 250 Pa times 0.004014631 gives about 1.004 inch H2O.
        /// </summary>
        public override float Factor => 0.004014631f;
        public override string Unit { get; set; } = "inch H2O";
    }

    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.DifferentialPressure, 3)]
    public class DiffPressUnitConverter_mBar : BaseUnitConverter
    {
        /// <summary>
        /// 100 Pa make one mBar, so 250 Pa shows as 2.5 mBar.
        /// </summary>
        public override float Factor => 0.01f;
        public override string Unit { get; set; } = "mBar";
    }

    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.DifferentialPressure, 5)]
    public class DiffPressUnitConverter_mmH2O : BaseUnitConverter
    {
        /// <summary>
        /// 100 Pa times 0.10197162 gives about 10.2 mm H2O.
        /// </summary>
        public override float Factor => 0.10197162f;
        public override string Unit { get; set; } = "mm H2O";
    }

    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.DifferentialPressure, 4)]
    public class DiffPressUnitConverter_mmHG : BaseUnitConverter
    {
        /// <summary>
        /// Uses the same factor as the Torr converter at id 6, so both show identical numbers and
        /// differ only in unit text. 133.3 Pa gives about 1.0.
        /// </summary>
        public override float Factor => 0.007500638f;
        public override string Unit { get; set; } = "mm Hg";
    }

    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.DifferentialPressure, 2)]
    public class DiffPressUnitConverter_mPSI : BaseUnitConverter
    {
        /// <summary>
        /// 1000 Pa times 0.1450377 gives about 145.04 mPSI.
        /// </summary>
        public override float Factor => 0.1450377f;
        public override string Unit { get; set; } = "mPSI";
    }

    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.DifferentialPressure, 0)]
    public class DiffPressUnitConverter_Pa : BaseUnitConverter
    {
        public override string Unit { get; set; } = "Pa";
    }

    [MeasurePointConverter(wDevicePortable.Driver.Enums.MeasurePointType.DifferentialPressure, 6)]
    public class DiffPressUnitConverter_Torr : BaseUnitConverter
    {
        public override float Factor => 0.007500638f;
        public override string Unit { get; set; } = "Torr";
    }
}
