/*
 * Base for enum-like settings: an integer Value plus localized labels keyed by integer.
 */
using Microsoft.Extensions.Localization;

namespace Brasatra.RMS.App.Client.ViewModel.Properties;

public abstract class DynamicPropertyViewEnum
{
    public int Value { get; set; }
    public abstract Dictionary<int, string> GetEnumValues(IStringLocalizer localizer);
}
