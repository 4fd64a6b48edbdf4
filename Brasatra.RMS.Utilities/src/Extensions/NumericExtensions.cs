/*
 * Reports whether a number and an enum value share any set bit, after converting both to uint.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace Brasatra.RMS.Utilities.Extensions;

public static class NumericExtensions
{
	public static bool HasFlag<TNumeric, TEnum>(this TNumeric value, TEnum enumValue)
		where TNumeric : INumber<TNumeric>
		where TEnum : Enum
	{
		// The test is "any bit", not "all bits": 6 against a flag of 3 gives true. Negative inputs
		// make Convert.ToUInt32 throw.
		return (Convert.ToUInt32(value) & Convert.ToUInt32(enumValue)) != 0;
	}
}
