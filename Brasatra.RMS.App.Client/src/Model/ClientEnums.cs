/*
 * Groups the client's enumerations for trend direction, measurement units and history duration,
 * all using default zero-based values.
 */
namespace Brasatra.RMS.App.Client.Model
{
    public static class ClientEnums
    {
        /// <summary>
        /// None is the first member, so it has the value 0 and is the default of an uninitialised
        /// Trend.
        /// </summary>
        public enum Trend
        {
            None,
            Up,
            Down,
            Stable
        }

        public enum PressureUnit
        {
            hPa,
            inHG,
            PSI,
            Pa
        }
        public enum TempUnit
        {
            Celsius,
            Fahrenheit
        }

        /// <summary>
        /// Differential pressure has its own unit list, separate from PressureUnit, though both
        /// enums contain a member named Pa.
        /// </summary>
        public enum DiffPressureUnit
        {
            Pa,
            inH2O,
            mPSI,
            mBar,
            mmHg,
            mmH2O,
            Torr,
            gcm2
        }

        public enum CO2Unit
        {
            PPM,
            Percent
        }

        /// <summary>
        /// Members run from shortest to longest, so their numeric values (Min5 is 0, Hour24 is 6)
        /// keep the durations in order.
        /// </summary>
        public enum KeepHistoryDuration
        {
            /// <summary>
            /// 5 minutes
            /// </summary>
            Min5,
            /// <summary>
            /// 15 minutes
            /// </summary>
            Min15,
            /// <summary>
            /// 30 minutes
            /// </summary>
            Min30,
            /// <summary>
            /// 1 hour
            /// </summary>
            Hour1,
            /// <summary>
            /// 4 hours
            /// </summary>
            Hour4,
            /// <summary>
            /// 8 hours
            /// </summary>
            Hour8,
            /// <summary>
            /// 24 hours
            /// </summary>
            Hour24
        }
    }
}
