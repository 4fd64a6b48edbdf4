/*
 * Holds one measure point's adjustment data as display strings for the adjust view.
 * ApplyAdjustInfo takes a driver AdjustInfoData, stores the two counts and builds the factory,
 * user and acquired text from the stored reference values. Values are formatted with the unit
 * converter for this point's Type, so Type must be set before ApplyAdjustInfo. ClearAdjustInfo
 * resets every derived field, and IsValidAdjustRange checks a reference value entered by the user
 * against the range for its type.
 */
using Microsoft.Extensions.Localization;
using MudBlazor;
using static Brasatra.RMS.App.Client.Model.ClientEnums;
using Brasatra.RMS.App.Client.Tools.UnitConverter;
using Brasatra.RMS.App.Lib.Resources;
using wDevicePortable.Driver.AdjustInfo;
using wDevicePortable.Driver.Enums;

namespace Brasatra.RMS.App.Client.ViewModel.Device.Adjust;
public class AdjustViewData(UnitConverter unitConverter, IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> appLocalizer)
{
	private readonly UnitConverter _unitConverter = unitConverter;
	private readonly IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> _appLocalizer = appLocalizer;

	public int Serial { get; set; }
	public MeasurePointType Type { get; set; }
	public int Index { get; set; }
	public string Name { get; set; } = string.Empty;

	public Trend Trend { get; set; }

	public float Value { get; set; }
	public float Temperature { get; set; }

	public string CurrentValue { get; set; } = string.Empty;
	public string ReferenceValue { get; set; } = string.Empty;
	public string Difference { get; set; } = string.Empty;

	public int MaxAcquireCount { get; set; }
	public int AcquireCount { get; set; }
	public string AcquiredInfo => $"{AcquireCount}/{MaxAcquireCount}";

	public string FactoryAdjust { get; set; } = string.Empty;
	public string UserAdjust { get; set; } = string.Empty;
	public string AcquiredValues { get; set; } = string.Empty;
	public bool AdjustInfoExist { get; set; }

	public void ApplyAdjustInfo(AdjustInfoData adjustInfo)
	{
		// A count of 255 is treated as zero here and in the three builders below. MaxAcquireCount
		// must be set before the Get* calls, because each of them caps its item count with
		// Math.Min against it.
		MaxAcquireCount = adjustInfo.MaxAcquireCount != 255 ? adjustInfo.MaxAcquireCount : 0;
		AcquireCount = adjustInfo.AcquiredCount != 255 ? adjustInfo.AcquiredCount : 0;

		FactoryAdjust = GetFactoryAdjust(adjustInfo);
		UserAdjust = GetUserAdjust(adjustInfo);
		AcquiredValues = GetAcquiredValues(adjustInfo);
		AdjustInfoExist = true;
	}

	public void ClearAdjustInfo()
	{
		MaxAcquireCount = 0;
		AcquireCount = 0;
		FactoryAdjust = string.Empty;
		UserAdjust = string.Empty;
		AcquiredValues = string.Empty;
		AdjustInfoExist = false;
	}

	/// <summary>
	/// Temperature accepts -200 to 200 inclusive and humidity accepts 0 to 100. Every other type is
	/// always valid. For example, 150 fails for humidity but passes for temperature.
	/// </summary>
	public bool IsValidAdjustRange(float refvalue)
	{
		if (Type == MeasurePointType.Temperature)
		{
			return refvalue >= -200f && refvalue <= 200f;
		}
		return Type != MeasurePointType.Humidity || refvalue >= 0f && refvalue <= 100f;
	}

	/// <summary>
	/// Shows the localized "no factory adjust" text unless the count is between 1 and 254. For
	/// example, a count of 3 with MaxAcquireCount 2 formats only the first two references, giving
	/// "date [a, b]". With MaxAcquireCount 0 it gives just the date.
	/// </summary>
	private string GetFactoryAdjust(AdjustInfoData adjustInfo)
	{
		var factoryAdjust = _appLocalizer["Adjust.NoFactoryAdjust"].Value;
		if (adjustInfo.FactoryAdjustCount > 0 && adjustInfo.FactoryAdjustCount < 255)
		{
			var adjDate = adjustInfo.FactoryAdjustDate.ToShortDateString();
			var values = ConvertArray([.. adjustInfo.FactoryAdjustRefs.Take(Math.Min(adjustInfo.FactoryAdjustCount, MaxAcquireCount))]);
			factoryAdjust = GetAdjustString(adjDate, values);
		}
		return factoryAdjust;
	}

	/// <summary>
	/// Same rules as GetFactoryAdjust, applied to the user adjustment fields.
	/// </summary>
	private string GetUserAdjust(AdjustInfoData adjustInfo)
	{
		var userAdjust = _appLocalizer["Adjust.NoUserAdjust"].Value;
		if (adjustInfo.UserAdjustCount > 0 && adjustInfo.UserAdjustCount < 255)
		{
			var adjDate = adjustInfo.UserAdjustDate.ToShortDateString();
			var values = ConvertArray([.. adjustInfo.UserAdjustRefs.Take(Math.Min(adjustInfo.UserAdjustCount, MaxAcquireCount))]);
			userAdjust = GetAdjustString(adjDate, values);
		}
		return userAdjust;
	}

	/// <summary>
	/// Returns an empty string when the count is 0 or 255. Otherwise it joins the formatted
	/// Reference of the first min(count, MaxAcquireCount) acquired entries with ", ".
	/// </summary>
	private string GetAcquiredValues(AdjustInfoData adjustInfo)
	{
		List<string> acquiredValues = [];
		if (adjustInfo.AcquiredCount > 0 && adjustInfo.AcquiredCount < 255)
		{
			foreach (var acquired in adjustInfo.Acquired.Take(Math.Min(adjustInfo.AcquiredCount, MaxAcquireCount)).Select(x => x.Reference).ToArray())
			{
				acquiredValues.Add(_unitConverter.GetWithUnit(acquired, Type));
			}
		}
		return string.Join(", ", acquiredValues);
	}

	private string ConvertArray(float[] values)
	{
		List<string> convArray = [];
		foreach (var val in values)
		{
			convArray.Add(_unitConverter.GetWithUnit(val, Type));
		}
		return string.Join(", ", convArray);
	}

	/// <summary>
	/// Appends the bracketed list only when there is text to show, so an empty value list leaves
	/// the date alone.
	/// </summary>
	private static string GetAdjustString(string adjDate, string values)
	{
		string adjustString = adjDate;
		if (!string.IsNullOrWhiteSpace(values))
		{
			adjustString += $" [{values}]";
		}
		return adjustString;
	}
}
