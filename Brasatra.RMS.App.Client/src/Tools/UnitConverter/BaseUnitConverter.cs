namespace Brasatra.RMS.App.Client.Tools.UnitConverter
{
    public abstract class BaseUnitConverter
    {
        /// <summary>
        /// Metric to unit value offset, added after the factor.
        /// </summary>
        public virtual float Offset { get; } = 0.0f;

        /// <summary>
        /// Metric to unit factor.
        /// </summary>
        public virtual float Factor { get; } = 1.0f;

        /// <summary>
        /// String unit.
        /// </summary>
        public virtual string Unit { get; set; } = string.Empty;

        /// <summary>
        /// Checks if this converter uses the metric system.
        /// </summary>
        public virtual bool IsMetric => Offset == 0 && Factor == 1;

        /// <summary>
        /// Converts a metric value to a unit value.
        /// </summary>
        /// <param name="value">Metric value</param>
        /// <returns>Converted value</returns>
        public float Convert(float value)
        {
            // Example for Fahrenheit, factor 1.8 and offset 32: 20 °C gives 20 * 1.8 + 32 = 68.
            return (value * Factor) + Offset;
        }

        /// <summary>
        /// Converts a metric value to a unit value. Ignores offset.
        /// </summary>
        /// <param name="value">Metric value</param>
        /// <returns>Converted value</returns>
        public float ConvertNoOffset(float value)
        {
            // Used for differences such as deltas or tolerances, where the offset must not apply;
            // a 10 °C span is 18 °F.
            return value * Factor;
        }

        /// <summary>
        /// Converts a unit value to a metric value.
        /// </summary>
        /// <param name="value">Unit value</param>
        /// <returns>Converted value</returns>
        public float ToMetric(float value)
        {
            // Inverse of Convert; 68 °F gives (68 - 32) / 1.8 = 20. A Factor of zero would divide
            // by zero.
            return (value - Offset) / Factor;
        }

        /// <summary>
        /// Converts a unit value to a metric value. Ignores offset.
        /// </summary>
        /// <param name="value">Unit value</param>
        /// <returns>Converted value</returns>
        public float ToMetricNoOffset(float value)
        {
            return value / Factor;
        }
    }
}
