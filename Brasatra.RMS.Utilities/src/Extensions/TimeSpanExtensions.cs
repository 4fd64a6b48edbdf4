/*
 * Drops the sub-second part of a TimeSpan.
 */
using System;

namespace Brasatra.RMS.Utilities.Extensions
{
	public static class TimeSpanExtensions
	{
		// allows to compare TimeSpans at whole-second resolution (sub second ticks removed).
		public static TimeSpan RemoveMilliseconds(this TimeSpan time)
		{
			// For 1.75 s, 17,500,000 ticks minus the 7,500,000 remainder leaves exactly 1 s.
			return new TimeSpan(time.Ticks - (time.Ticks % TimeSpan.TicksPerSecond));
		}
	}
}
