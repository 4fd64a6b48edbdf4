/*
 * Checks each unit choice for temperature, humidity, CO2, pressure and differential pressure. The
 * chosen unit goes into SettingsData, AddDefaultTypeConverters re-registers the converters from
 * it, and then a metric value is converted and the unit text read. For example, 1013.25 hPa
 * becomes 101325 Pa (×100), and 5000 ppm becomes 0.5 % (÷10000).
 */
using Brasatra.RMS.App.Client.Model;
using Brasatra.RMS.App.Client.Tools.UnitConverter;
using Microsoft.Extensions.DependencyInjection;
using wDevicePortable.Driver.Enums;

namespace Client.Tests;

public class UnitConverterTests(AppFixture app) : IClassFixture<AppFixture>
{
    /// <summary>Each unit chosen in the settings, applied as saving them does, converts a metric value to its real value in that unit.</summary>
    [Theory]
    [InlineData(MeasurePointType.TempFlex, 0, 20f, 20f, "°C")]
    [InlineData(MeasurePointType.TempFlex, 1, 20f, 68f, "°F")]
    [InlineData(MeasurePointType.RHFlex, 0, 45f, 45f, "%rh")]
    [InlineData(MeasurePointType.CO2Val, 0, 5000f, 5000f, "ppm")]
    [InlineData(MeasurePointType.CO2Val, 1, 5000f, 0.5f, "%")]
    [InlineData(MeasurePointType.Pressure, 0, 1013.25f, 1013.25f, "hPa")]
    [InlineData(MeasurePointType.Pressure, 1, 1013.25f, 29.921f, "inch HG")]
    [InlineData(MeasurePointType.Pressure, 2, 1013.25f, 14.696f, "PSI")]
    [InlineData(MeasurePointType.Pressure, 3, 1013.25f, 101325f, "Pa")]
    [InlineData(MeasurePointType.DifferentialPressure, 0, 100f, 100f, "Pa")]
    [InlineData(MeasurePointType.DifferentialPressure, 1, 249.089f, 1f, "inch H2O")]
    [InlineData(MeasurePointType.DifferentialPressure, 2, 6894.757f, 1000f, "mPSI")]
    [InlineData(MeasurePointType.DifferentialPressure, 3, 100f, 1f, "mBar")]
    [InlineData(MeasurePointType.DifferentialPressure, 4, 133.322f, 1f, "mm Hg")]
    [InlineData(MeasurePointType.DifferentialPressure, 5, 9.80665f, 1f, "mm H2O")]
    [InlineData(MeasurePointType.DifferentialPressure, 6, 133.322f, 1f, "Torr")]
    [InlineData(MeasurePointType.DifferentialPressure, 7, 98.0665f, 1f, "g/cm2")]
    public void TheChosenUnitConvertsAMetricValue(MeasurePointType type, int unit, float metric, float expected, string unitText)
    {
        using var scope = app.Host.Services.CreateScope();
        var settings = app.Get<SettingsData>(scope);
        var converter = app.Get<UnitConverter>(scope);
        // Only the tested type's unit is set. RHFlex has no case here, so humidity stays with the
        // settings' current unit; its row expects unit 0, "%rh".
        switch (type)
        {
            case MeasurePointType.TempFlex: settings.TempUnit = (ClientEnums.TempUnit)unit; break;
            case MeasurePointType.CO2Val: settings.CO2Unit = (ClientEnums.CO2Unit)unit; break;
            case MeasurePointType.Pressure: settings.PressureUnit = (ClientEnums.PressureUnit)unit; break;
            case MeasurePointType.DifferentialPressure: settings.DiffPressureUnit = (ClientEnums.DiffPressureUnit)unit; break;
        }

        // The converters are rebuilt from the settings just changed; without this step the
        // converter would keep its earlier units.
        UnitConverterInitializer.AddDefaultTypeConverters(converter, settings);

        // The tolerance is relative, expected × 1e-4. For 29.921 inch HG it allows about ±0.003,
        // which covers the three decimals in the data rows.
        Assert.Equal(expected, converter.Convert(metric, type), expected * 1e-4);
        Assert.Equal(unitText, converter.GetUnit(type));
    }
}
