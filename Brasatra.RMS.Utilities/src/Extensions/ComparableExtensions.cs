namespace Brasatra.RMS.Utilities.Extensions;

public static class ComparableExtensions
{
    /// <summary>
    /// Clamps the value into [min, max].
    /// </summary>
    public static T Limit<T>(this T value, T min, T max) where T : IComparable<T> =>
        value.CompareTo(min) < 0 ? min : value.CompareTo(max) > 0 ? max : value;

    /// <summary>
    /// NaN and infinities become null, e.g. gaps in a chart line.
    /// </summary>
    public static double? NullIfInvalid(this double value) => double.IsFinite(value) ? value : null;

    /// <inheritdoc cref="NullIfInvalid(double)"/>
    public static double? NullIfInvalid(this float value) => NullIfInvalid((double)value);
}
