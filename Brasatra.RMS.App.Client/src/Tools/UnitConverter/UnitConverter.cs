using System.Reflection;
using wDeviceDriver = wDevicePortable.Driver;

namespace Brasatra.RMS.App.Client.Tools.UnitConverter
{
    /// <summary>
    /// Several attributes per class let one converter serve several measure types, as the
    /// temperature converters do.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class MeasurePointConverterAttribute : Attribute
    {
        public MeasurePointConverterAttribute(wDeviceDriver.Enums.MeasurePointType typ, int id)
        {
            Typ = typ;
            UnitId = id;
        }

        public wDeviceDriver.Enums.MeasurePointType Typ { get; }

        public int UnitId { get; }
    }

    public class UnitConverter
    {
        /// <summary>
        /// List of unit converters by measure point type.
        /// </summary>
        public Dictionary<wDeviceDriver.Enums.MeasurePointType, BaseUnitConverter> Converters { get; set; } = [];

        /// <summary>
        /// Decimals to be displayed in value string.
        /// </summary>
        public int DisplayDecimals { get; set; } = 2;

        public UnitConverter()
        {
            // Defaults before settings apply; Add throws on a duplicate key, so later registration
            // must use the indexer.
            Converters.Add(wDeviceDriver.Enums.MeasurePointType.TempFlex, new Converters.TempUnitConverter_C());
            Converters.Add(wDeviceDriver.Enums.MeasurePointType.RHFlex, new Converters.HumiUnitConverter_rh());
        }

        /// <summary>
        /// Checks if a type uses the metric system.
        /// </summary>
        /// <param name="typ">Measure point type</param>
        /// <returns>True if metric, false if the configured converter changes the value</returns>
        public bool IsMetric(wDeviceDriver.Enums.MeasurePointType typ)
        {
            if (Converters.TryGetValue(typ, out BaseUnitConverter converter))
            {
                return converter.IsMetric;
            }
            // Types with no converter are shown unconverted, so they count as metric.
            return true;
        }

        /// <summary>
        /// Formats a value as a unit value string. Suppresses NaN values.
        /// </summary>
        /// <param name="value">Measuring value</param>
        /// <param name="typ">Measure point type</param>
        /// <returns>String value with configured decimals</returns>
        public string Format(float value, wDeviceDriver.Enums.MeasurePointType typ)
        {
            if (float.IsNaN(value))
            {
                return "---";
            }
            // Current is always shown with 4 decimals regardless of DisplayDecimals; with the
            // default 2, 1.23456 shows as "1.23" otherwise.
            int decimals = typ == wDeviceDriver.Enums.MeasurePointType.Current ? 4 : DisplayDecimals;
            // Uses the current culture, so the decimal separator may be a comma.
            return value.ToString($"F{decimals}");
        }

        /// <summary>
        /// Formats a value as a unit value string with appending unit. Suppresses NaN values.
        /// </summary>
        /// <param name="value">Measuring value</param>
        /// <param name="typ">Measure point type</param>
        /// <returns>String value with configured decimals and unit</returns>
        public string FormatWithUnit(float value, wDeviceDriver.Enums.MeasurePointType typ)
        {
            string str = Format(value, typ);
            if (Converters.TryGetValue(typ, out BaseUnitConverter converter))
            {
                str += converter.Unit;
            }
            return str;
        }

        /// <summary>
        /// Gets the unit value as string from its value and type.
        /// </summary>
        /// <param name="mp">Measurement value</param>
        /// <returns>String value with configured decimals</returns>
        public string GetString(wDeviceDriver.Measurement.MeasurementValue mp)
        {
            return GetString(mp.Value, mp.ValueType);
        }

        /// <summary>
        /// Gets the unit value as string.
        /// </summary>
        /// <param name="value">Measuring value</param>
        /// <param name="typ">Measure point type</param>
        /// <returns>String value with configured decimals</returns>
        public string GetString(float value, wDeviceDriver.Enums.MeasurePointType typ)
        {
            float converted = Convert(value, typ);
            return Format(converted, typ);
        }

        /// <summary>
        /// Gets only the configured unit.
        /// </summary>
        /// <param name="typ">Measure point type</param>
        /// <returns>Configured unit</returns>
        public string GetUnit(wDeviceDriver.Enums.MeasurePointType typ)
        {
            if (Converters.TryGetValue(typ, out BaseUnitConverter converter))
            {
                return converter.Unit;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the unit value as string with unit.
        /// </summary>
        /// <param name="mp">Measurement value</param>
        /// <returns>String value with configured decimals and unit</returns>
        public string GetWithUnit(wDeviceDriver.Measurement.MeasurementValue mp)
        {
            return GetWithUnit(mp.Value, mp.ValueType);
        }

        /// <summary>
        /// Gets the unit value as string with unit.
        /// </summary>
        /// <param name="value">Measuring value</param>
        /// <param name="typ">Measure point type</param>
        /// <returns>String value with configured decimals and unit</returns>
        public string GetWithUnit(float value, wDeviceDriver.Enums.MeasurePointType typ)
        {
            if (Converters.TryGetValue(typ, out BaseUnitConverter converter))
            {
                float converted = converter.Convert(value);
                // The unit is appended without a space, e.g. "21.50°C".
                return Format(converted, typ) + converter.Unit;
            }
            return Format(value, typ);
        }

        /// <summary>
        /// Converts a metric value to a unit value.
        /// </summary>
        /// <param name="value">Metric value</param>
        /// <param name="typ">Measure point type</param>
        /// <returns>Converted value</returns>
        public float Convert(float value, wDeviceDriver.Enums.MeasurePointType typ)
        {
            if (Converters.TryGetValue(typ, out BaseUnitConverter converter))
            {
                return converter.Convert(value);
            }
            return value;
        }

        /// <summary>
        /// Converts a metric value to a unit value. Ignores the configured unit's offset.
        /// </summary>
        /// <param name="value">Metric value</param>
        /// <param name="typ">Measure point type</param>
        /// <returns>Converted value</returns>
        public float ConvertNoOffset(float value, wDeviceDriver.Enums.MeasurePointType typ)
        {
            if (Converters.TryGetValue(typ, out BaseUnitConverter converter))
            {
                return converter.ConvertNoOffset(value);
            }
            return value;
        }

        /// <summary>
        /// Converts a unit value to a metric value.
        /// </summary>
        /// <param name="value">Unit value</param>
        /// <param name="typ">Measure point type</param>
        /// <returns>Converted value</returns>
        public float ToMetric(float value, wDeviceDriver.Enums.MeasurePointType typ)
        {
            if (Converters.TryGetValue(typ, out BaseUnitConverter converter))
            {
                return converter.ToMetric(value);
            }
            return value;
        }

        /// <summary>
        /// Converts a unit value to a metric value. Ignores the configured unit's offset.
        /// </summary>
        /// <param name="value">Unit value</param>
        /// <param name="typ">Measure point type</param>
        /// <returns>Converted value</returns>
        public float ToMetricNoOffset(float value, wDeviceDriver.Enums.MeasurePointType typ)
        {
            if (Converters.TryGetValue(typ, out BaseUnitConverter converter))
            {
                return converter.ToMetricNoOffset(value);
            }
            return value;
        }

        /// <summary>
        /// Rounds a value with configured decimals.
        /// </summary>
        /// <param name="value">Measuring value</param>
        /// <param name="typ">Measure point type</param>
        /// <returns>Rounded float value</returns>
        public float Round(float value, wDeviceDriver.Enums.MeasurePointType typ)
        {
            int decimals = typ == wDeviceDriver.Enums.MeasurePointType.Current ? 4 : DisplayDecimals;
            // Math.Round uses banker's rounding by default, so 0.125 at 2 decimals becomes 0.12.
            return (float)Math.Round(value, decimals);
        }

        /// <summary>
        /// Rounds a value with configured decimals.
        /// </summary>
        /// <param name="value">Measuring value</param>
        /// <param name="typ">Measure point type</param>
        /// <returns>Rounded float value</returns>
        public double Round(double value, wDeviceDriver.Enums.MeasurePointType typ)
        {
            int decimals = typ == wDeviceDriver.Enums.MeasurePointType.Current ? 4 : DisplayDecimals;
            return Math.Round(value, decimals);
        }
    }

    public static class UnitConverterInitializer
    {
        public static UnitConverter CreateUnitConverter(Client.Model.SettingsData settings)
        {
            var converter = new UnitConverter
            {
                DisplayDecimals = settings.Decimals
            };

            AddDefaultTypeConverters(converter, settings);

            return converter;
        }

        public static void AddDefaultTypeConverters(UnitConverter converter, Client.Model.SettingsData settings)
        {
            AddTypeConverter(converter, wDeviceDriver.Enums.MeasurePointType.TempFlex, (int)settings.TempUnit);
            // Humidity always uses converter id 0; the settings value only replaces its unit text.
            AddTypeConverter(converter, wDeviceDriver.Enums.MeasurePointType.RHFlex, 0, settings.HumiUnit);

            AddTypeConverter(converter, wDeviceDriver.Enums.MeasurePointType.Pressure, (int)settings.PressureUnit);
            AddTypeConverter(converter, wDeviceDriver.Enums.MeasurePointType.DifferentialPressure, (int)settings.DiffPressureUnit);

            AddTypeConverter(converter, wDeviceDriver.Enums.MeasurePointType.CO2Val, (int)settings.CO2Unit);
            AddTypeConverter(converter, wDeviceDriver.Enums.MeasurePointType.Dewpoint, (int)settings.TempUnit);

            AddTypeConverter(converter, wDeviceDriver.Enums.MeasurePointType.T50, (int)settings.TempUnit);
        }

        private static void AddTypeConverter(UnitConverter converter, wDeviceDriver.Enums.MeasurePointType typ, int id, string unit = "")
        {
            BaseUnitConverter tc = CreateTypeConverter(typ, id);
            // An id with no matching converter class leaves any existing converter for that type
            // in place.
            if (tc != null)
            {
                converter.Converters[typ] = tc;
                if (!string.IsNullOrEmpty(unit))
                {
                    // The override is stored on the new converter instance, so other types are not
                    // affected.
                    converter.Converters[typ].Unit = unit;
                }
            }
        }

        private static BaseUnitConverter CreateTypeConverter(wDeviceDriver.Enums.MeasurePointType typ, int id)
        {
            // Scans only public types of this assembly on every call; the first class with a
            // matching type and id wins.
            var t = Array.Find(Assembly.GetExecutingAssembly().GetExportedTypes(), delegate (Type type)
            {
                return type.GetCustomAttributes<MeasurePointConverterAttribute>().Any(converter => converter.Typ == typ && converter.UnitId == id);
            });

            if (t != null)
            {
                // The converter class needs a public parameterless constructor.
                return (BaseUnitConverter)Activator.CreateInstance(t);
            }
            return null;
        }
    }
}
