/*
 * Holds one device setting as a string and converts it on demand into bool, integer, float or
 * TimeSpan views for editing.
 */
using System.Text.Json.Serialization;

namespace Brasatra.RMS.App.Client.ViewModel.Properties;

/// <summary>
/// One device setting. Value is the only stored form. The typed accessors parse and format it and
/// are excluded from JSON, as is PropertyType, which the serializer cannot write or read.
/// </summary>
public class PropertyViewData
{
    public int PropertyIndex { get; set; }

    [JsonIgnore]
    public Type PropertyType { get; set; } = typeof(object);
    public string PropertyName { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;

    public string CategoryKey { get; set; } = string.Empty;
    public string CategoryName { get; set; } = string.Empty;

    public string Value { get; set; } = string.Empty;

    public Dictionary<int, string>? EnumList { get; set; }

    public bool ReadOnly { get; set; }

    public bool Password { get; set; }

    [JsonIgnore]
    public bool BoolValue
    {
        // This is an exact, case-sensitive match with "True", so "true" or an empty Value reads as
        // false.
        get { return Value == true.ToString(); }
        // Writes "True" or "False", which is the same form the getter expects.
        set { Value = value == false ? false.ToString() : true.ToString(); }
    }

    [JsonIgnore]
    public byte ByteValue
    {
        // Parse uses the current culture and throws on an empty or non-numeric Value. For example,
        // "256" does not fit in a byte and throws OverflowException.
        get { return byte.Parse(Value); }
        set { Value = value.ToString(); }
    }

    [JsonIgnore]
    public short ShortValue
    {
        get { return short.Parse(Value); }
        set { Value = value.ToString(); }
    }

    [JsonIgnore]
    public ushort UShortValue
    {
        get { return ushort.Parse(Value); }
        set { Value = value.ToString(); }
    }

    [JsonIgnore]
    public int IntValue
    {
        get { return int.Parse(Value); }
        set { Value = value.ToString(); }
    }

    [JsonIgnore]
    public float FloatValue
    {
        // Culture-sensitive in both directions: under a culture that uses comma decimals, 1.5 is
        // stored as "1,5" and read back correctly. Text written under a different culture may read
        // back differently.
        get { return float.Parse(Value); }
        set { Value = value.ToString(); }
    }

    [JsonIgnore]
    public TimeSpan TimeSpanValue
    {
        // Round-trips through the constant format: 90 minutes is stored as "01:30:00" and parses
        // back to the same span.
        get { return TimeSpan.Parse(Value); }
        set { Value = value.ToString(); }
    }
}
