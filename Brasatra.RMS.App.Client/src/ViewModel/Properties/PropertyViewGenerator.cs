/*
 * Turns the public properties of an object into PropertyViewData entries for an editable property
 * grid, and writes edited entries back. GetPropertyViewData reads each property's category,
 * browsable and password metadata from PropertyInfoMapper, filters out hidden and uncategorized
 * properties, localizes the labels and renders the current value as a string. SetProperties parses
 * those strings by the property's type and assigns them. The two methods must agree on string
 * formats: enums travel as their integer value, colors as #RRGGBB, and everything else as ToString
 * output. Localize falls back to key templates with numbered placeholders when a label has no
 * direct translation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.ViewModel.Properties.PropertyInfoMapper;
using wDevicePortable.Model;

namespace Brasatra.RMS.App.Client.ViewModel.Properties;

internal partial class PropertyViewGenerator
{
    /// <summary>
    /// Resource key prefixes: labels are looked up as "Category" plus the category and "Property"
    /// plus the property name, and enum members as "e" plus the enum type name plus the member
    /// name.
    /// </summary>
    private const string _categoryPrefix = "Category";
    private const string _propertyPrefix = "Property";
    private const string _enumPrefix = "e";

    /// <summary>
    /// Both patterns match single digits only. The value regex finds tokens like "{1:3}" in a
    /// resource key, and the pattern regex finds placeholders like "{1}" in a translated text.
    /// </summary>
    private static readonly Regex _numberReplacePatternRegex = NumberReplacePatternRegex();
    private static readonly Regex _numberReplaceValueRegex = NumberReplaceValueRegex();

    private readonly IStringLocalizer _localizer;

    public PropertyViewGenerator(IStringLocalizer localizer)
    {
        _localizer = localizer;
    }

    /// <summary>
    /// Builds one entry per listed property, in the order GetProperties returns them; data must not
    /// be null. propertyIndex is copied into every entry and drives the label suffix.
    /// </summary>
    public IEnumerable<PropertyViewData> GetPropertyViewData(object data, string hiddenCategories = "", int propertyIndex = 0)
    {
        List<PropertyViewData> values = new();
        PropertyInfo[] props = data.GetType().GetProperties();

        foreach (PropertyInfo val in props)
        {
            // Properties the mapper returns null for get an empty category and are therefore
            // filtered out below.
            PropertyInfoMapper.Builder.PropertyInfoData? info = PropertyInfoMapper.PropertyInfoMapper.GetInfo(val);
            string category = info?.Category ?? string.Empty;
            bool browsable = info?.Browsable ?? true;
            bool password = info?.Password ?? false;

            const char separator = ',';
            string checkValue = separator + val.Name + separator;
            string hidden = separator + hiddenCategories;

            // Entries in hiddenCategories end with a comma, such as "Network,Name,", and can name
            // a category or a property; only whole entries match. Properties without a category
            // are never listed.
            if (browsable && !hidden.Contains(separator + category + separator) && !hidden.Contains(checkValue) && category != string.Empty)
            {
                // ReadOnly is set when there is no setter or the setter is not public;
                // SetProperties skips such entries, so they are displayed but never written.
                PropertyViewData propertyViewData = new PropertyViewData
                {
                    PropertyType = val.PropertyType,
                    PropertyName = val.Name,
                    Password = password,
                    PropertyIndex = propertyIndex,
                    DisplayName = Localize(_propertyPrefix + val.Name),
                    CategoryKey = category,
                    CategoryName = Localize(_categoryPrefix + category),
                    ReadOnly = !val.CanWrite || !(val.SetMethod?.IsPublic ?? true)
                };

                // Index 0 adds no suffix. A value above 0 appends " n" to the display name, so the
                // same property of several property blocks can be told apart.
                AppendIndex(propertyViewData);

                // Enums are shown as a selection list keyed by underlying integer, and the value
                // is that integer as text, e.g. "2", which Enum.Parse in SetProperties accepts
                // back.
                if (val.PropertyType.IsEnum)
                {
                    propertyViewData.EnumList = GetEnumList(val.PropertyType, _localizer);
                    propertyViewData.Value = Convert.ToInt32(val.GetValue(data)).ToString();
                }
                else if (val.PropertyType.IsAssignableTo(typeof(DynamicPropertyViewEnum)))
                {
                    // A fresh instance from the parameterless constructor supplies the list of
                    // choices, while the selected number comes from the instance the property
                    // currently holds.
                    var enumObj = Activator.CreateInstance(val.PropertyType) as DynamicPropertyViewEnum;
                    propertyViewData.EnumList = enumObj.GetEnumValues(_localizer);
                    propertyViewData.Value = (val.GetValue(data) as DynamicPropertyViewEnum).Value.ToString();
                }
                else if (val.PropertyType == typeof(Color))
                {
                    // Rendered as #RRGGBB without alpha; HexToColor rebuilds an opaque color from
                    // it.
                    var c = (Color)val.GetValue(data);
                    propertyViewData.Value = ColorToHex(c);
                }
                else
                {
                    //Trailing Null Characters are not visible in textfield
                    string value = val.GetValue(data)?.ToString()?.Trim('\0');
                    propertyViewData.Value = value ?? string.Empty;
                }

                values.Add(propertyViewData);
            }
        }

        return values;
    }

    /// <summary>
    /// Writes each entry back by property name, converting its text with the rule for the
    /// property's type. Entries are handled in order, so values before a failing entry stay
    /// assigned and later entries are not processed.
    /// </summary>
    public static void SetProperties(object data, IEnumerable<PropertyViewData> values)
    {
        foreach (PropertyViewData value in values)
        {
            try
            {
                // Read-only entries are skipped even if their Value was changed.
                if (value.ReadOnly)
                {
                    continue;
                }

                // Names not found on the object's type are ignored rather than treated as errors.
                PropertyInfo propInfo = data.GetType().GetProperty(value.PropertyName);

                if (propInfo == null)
                {
                    continue;
                }

                object val;

                if (propInfo.PropertyType.IsEnum)
                {
                    // Accepts both the integer text produced by GetPropertyViewData and a member
                    // name.
                    val = Enum.Parse(propInfo.PropertyType, value.Value);
                }
                else if (propInfo.PropertyType.IsAssignableTo(typeof(DynamicPropertyViewEnum)))
                {
                    var enumVal = Activator.CreateInstance(propInfo.PropertyType) as DynamicPropertyViewEnum;
                    enumVal.Value = Convert.ToInt32(value.Value);
                    val = enumVal;
                }
                else if (propInfo.PropertyType == typeof(float))
                {
                    // A comma is accepted as the decimal separator, so "3,5" becomes 3.5; text
                    // that does not parse yields 0 instead of an error.
                    val = ConvertToFloat(value.Value);
                }
                else if (propInfo.PropertyType == typeof(double))
                {
                    val = ConvertToDouble(value.Value);
                }
                else if (propInfo.PropertyType == typeof(uint))
                {
                    // The integer conversions use the current culture and throw on non-numeric or
                    // out-of-range text, such as "300" for a byte, which ends up in the catch
                    // below.
                    val = Convert.ToUInt32(value.Value);
                }
                else if (propInfo.PropertyType == typeof(int))
                {
                    val = Convert.ToInt32(value.Value);
                }
                else if (propInfo.PropertyType == typeof(ushort))
                {
                    val = Convert.ToUInt16(value.Value);
                }
                else if (propInfo.PropertyType == typeof(short))
                {
                    val = Convert.ToInt16(value.Value);
                }
                else if (propInfo.PropertyType == typeof(byte))
                {
                    val = Convert.ToByte(value.Value);
                }
                else if (propInfo.PropertyType == typeof(DateTime))
                {
                    val = Convert.ToDateTime(value.Value);
                }
                else if (propInfo.PropertyType == typeof(TimeSpan))
                {
                    val = TimeSpan.Parse(value.Value);
                }
                else if (propInfo.PropertyType == typeof(bool))
                {
                    val = Convert.ToBoolean(value.Value);
                }
                else if (propInfo.PropertyType == typeof(IPAddress))
                {
                    val = IPAddress.Parse(value.Value);
                }
                else if (propInfo.PropertyType == typeof(Color))
                {
                    val = HexToColor(value.Value);
                }
                else
                {
                    // Any other property type receives the raw string, so SetValue throws if the
                    // property cannot hold a string.
                    val = value.Value;
                }

                propInfo.SetValue(data, val, null);
            }
            catch (Exception)
            {
                // Any conversion or assignment error becomes an ApplicationException whose message
                // is the entry's display name, so the caller can name the field; the original
                // exception is not attached.
                throw new ApplicationException(value.DisplayName);
            }
        }
    }

    private static void AppendIndex(PropertyViewData prop)
    {
        if (prop.PropertyIndex > 0)
        {
            prop.DisplayName += $" {prop.PropertyIndex}";
        }
    }

    /// <summary>
    /// Resolves a resource key in up to three steps: the key itself, then a placeholder template
    /// built from "{a:b}" tokens, then the key with its first digit set to 0. The localizer returns
    /// the key as Value when no translation exists, so equality with the key means not found; a
    /// translation identical to its key is treated the same way.
    /// </summary>
    private string Localize(string name)
    {
        string localized = _localizer[name].Value;

        //No translation found
        if (localized == name)
        {
            //Localize Replace Values
            var replaceValues = MatchNumberReplaceValues(localized);

            // Only keys containing tokens like "{1:3}" take this path; a is the placeholder number
            // and b is the value put into the translation.
            if (replaceValues.Count > 0)
            {
                string normalizedName = name;

                foreach (var match in replaceValues)
                {
                    // Each token is reduced to its placeholder, e.g. "PropertyInput{1:3}Name"
                    // becomes "PropertyInput{1}Name", which is the key looked up next.
                    normalizedName = normalizedName.Replace(match.Item1, $"{{{match.Item2}}}");
                }

                string normalizedLocalized = _localizer[normalizedName].Value;

                if (normalizedLocalized != normalizedName)
                {
                    var replacePatterns = MatchNumberReplacePatterns(normalizedLocalized);

                    // The translation must have as many placeholders as the key has tokens;
                    // otherwise the lookup result is dropped and localized stays equal to the key.
                    if (replacePatterns.Count == replaceValues.Count)
                    {
                        localized = normalizedLocalized;

                        foreach (var match in replaceValues)
                        {
                            // Finds the placeholder with the same number; FirstOrDefault yields
                            // (null, 0) when there is none, and the check below skips that case.
                            // With the translation "Input {1} name" and the token "{1:3}", the
                            // result is "Input 3 name".
                            var replacePattern = replacePatterns.FirstOrDefault(m => m.Item2 == match.Item2);
                            (string replaceValue, byte replaceIndex) = replacePattern;

                            if (replaceValue != default || replaceIndex != default)
                            {
                                localized = localized.Replace(replacePattern.Item1, $"{match.Item3}");
                            }
                        }
                    }
                }
            }
        }

        // Runs when no translation has been found so far, including when the token path failed.
        if (localized == name)
        {
            //One decimal will be replaced by all other decimals in localization
            byte? decimalIndex = GetFirstDecimalInString(name);

            if (decimalIndex != null)
            {
                // Every occurrence of the first digit found is set to 0 and other digits remain:
                // "PropertyChannel2Gain" becomes "PropertyChannel0Gain", and "PropertyRelay12"
                // becomes "PropertyRelay02".
                string normalizedName = name.Replace(decimalIndex.Value.ToString(), "0");

                string normalizedLocalized = _localizer[normalizedName].Value;

                if (normalizedLocalized != normalizedName)
                {
                    // On a miss, localized stays the key itself, so the raw key is displayed.
                    localized = normalizedLocalized;
                }
            }
        }

        //Localize normally
        return localized;
    }

    /// <summary>
    /// Returns the value of the first ASCII digit, e.g. 7 for "Ch7a", or null when the text has no
    /// digit.
    /// </summary>
    private static byte? GetFirstDecimalInString(string name)
    {
        foreach (char c in name)
        {
            if (c >= '0' && c <= '9')
            {
                return (byte)(c - '0');
            }
        }

        return null;
    }

    /// <summary>
    /// Returns each "{a:b}" token as its text together with a and b as numbers.
    /// </summary>
    private static ICollection<(string, byte, byte)> MatchNumberReplaceValues(string input)
    {
        List<(string, byte, byte)> values = new();
        var matches = _numberReplaceValueRegex.Matches(input);

        foreach (Match? match in matches)
        {
            // Splitting "{1:3}" gives "{1" and "3}", whose first digits are 1 and 3. The regex
            // guarantees one colon and a digit on each side, so the checks below pass for every
            // match.
            byte?[] indexes = match.Value.Split(":").Select(GetFirstDecimalInString).ToArray();

            //Match must contain two indexes
            if (indexes.Length == 2)
            {
                bool allNotNull = indexes.All(v => v != null);

                if (allNotNull)
                {
                    values.Add(new(match.Value, indexes[0].Value, indexes[1].Value));
                }
            }
        }

        return values;
    }

    /// <summary>
    /// Returns each "{d}" placeholder of a translated text together with d, e.g. ("{2}", 2).
    /// </summary>
    private static ICollection<(string, byte)> MatchNumberReplacePatterns(string input)
    {
        List<(string, byte)> values = new();
        var matches = _numberReplacePatternRegex.Matches(input);

        foreach (Match? match in matches)
        {
            byte? decimalIndex = GetFirstDecimalInString(match.Value);

            if (decimalIndex != null)
            {
                values.Add(new(match.Value, decimalIndex.Value));
            }
        }

        return values;
    }

    /// <summary>
    /// Maps each member's underlying value to its translated name, or to the plain member name when
    /// the localizer is null. A missing translation shows the key itself, e.g. "eModeAuto" for
    /// member Auto of enum Mode.
    /// </summary>
    private static Dictionary<int, string> GetEnumList(Type enumType, IStringLocalizer localizer)
    {
        Dictionary<int, string> enumList = new();
        string enumName = enumType.Name;
        var values = Enum.GetValues(enumType);

        foreach (object value in values)
        {
            int intVal = Convert.ToInt32(value);
            string name = Enum.GetName(enumType, value);

            if (name != null)
            {
                string displayName = localizer == null ? name : localizer[_enumPrefix + enumName + name];
                enumList.Add(intVal, displayName);
            }
        }

        return enumList;
    }

    private static float ConvertToFloat(string value)
    {
        if (!float.TryParse(value.Replace(",", "."), CultureInfo.InvariantCulture, out float result))
        {
            return 0f;
        }

        return result;
    }

    private static double ConvertToDouble(string value)
    {
        if (!double.TryParse(value.Replace(",", "."), CultureInfo.InvariantCulture, out double result))
        {
            return 0.0;
        }

        return result;
    }

    /// <summary>
    /// Writes each channel as two uppercase hex digits, so R=255, G=128, B=0 gives "#FF8000".
    /// </summary>
    private static string ColorToHex(Color color)
    {
        StringBuilder builder = new StringBuilder();

        builder.Append("#");
        builder.Append(color.R.ToString("X2"));
        builder.Append(color.G.ToString("X2"));
        builder.Append(color.B.ToString("X2"));

        return builder.ToString();
    }

    /// <summary>
    /// Expects one leading character followed by six hex digits, as ColorToHex produces; the first
    /// character is not checked. Shorter text throws, which SetProperties reports for the field.
    /// </summary>
    private static Color HexToColor(string hex)
    {
        int red = int.Parse(hex.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
        int green = int.Parse(hex.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
        int blue = int.Parse(hex.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);

        return Color.FromArgb(red, green, blue);
    }

    /// <summary>
    /// The braces are literal here because they do not form a quantifier.
    /// </summary>
    [GeneratedRegex("{[0-9]}", RegexOptions.Compiled)]
    private static partial Regex NumberReplacePatternRegex();

    [GeneratedRegex("{[0-9]:[0-9]}", RegexOptions.Compiled)]
    private static partial Regex NumberReplaceValueRegex();
}
