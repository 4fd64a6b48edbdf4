namespace Brasatra.RMS.Utilities.Extensions;

public static class DateTimeExtensions
{
    /// <summary>
    /// Seconds since 1970-01-01 UTC, with fractions.
    /// </summary>
    public static double ToUnixSeconds(this DateTime dateTime) =>
        (dateTime.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds;

    /// <summary>
    /// Rounds to the nearest multiple of the interval, keeping the kind.
    /// </summary>
    public static DateTime RoundToNearest(this DateTime dateTime, TimeSpan interval)
    {
        var ticks = (dateTime.Ticks + interval.Ticks / 2) / interval.Ticks * interval.Ticks;
        return new DateTime(ticks, dateTime.Kind);
    }
}
