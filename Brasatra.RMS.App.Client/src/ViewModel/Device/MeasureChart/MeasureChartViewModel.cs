/*
 * Builds line-chart options for the single selected device from its measurement history and alarm
 * limits, and keeps fresh readings coming while it runs. Start first calls Stop, then subscribes
 * to device-list changes and history updates and starts a periodic task that asks the selected
 * device to read measure data. Both events are passed on as property-change notifications named
 * after the history view model, so a listener can rebuild the chart through GetLineChartOptions.
 * Stop detaches the handlers and disposes the periodic task, and DisposeAsync runs Dispose before
 * Stop.
 */
namespace Brasatra.RMS.App.Client.ViewModel.Device.MeasureChart;

using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brasatra.RMS.App.Client.Tools.UnitConverter;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Lib.Charts;
using Brasatra.RMS.App.Lib.Resources;
using Brasatra.RMS.Utilities.Extensions;
using Brasatra.RMS.Utilities.TPL;
using wDevicePortable.Driver.Enums;
using Microsoft.Extensions.Localization;

public class MeasureChartViewModel : BaseViewModel, IAsyncDisposable
{
    private readonly DevicesViewModel _devicesViewModel;
    private readonly UnitConverter _unitConverter;
    private readonly DevicesMeasureHistoryViewModel _measureHistory;
    private readonly IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> _appLocalizer;
    /// <summary>
    /// Null until Start and reset to null by Stop, so a second Stop finds nothing to dispose.
    /// </summary>
    private PeriodicTask? _readMeasurementPeriodicTask;

    public MeasureChartViewModel(
        DevicesViewModel devicesViewModel,
        IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> appLocalizer,
        DevicesMeasureHistoryViewModel measureHistory,
        UnitConverter unitConverter)
    {
        _devicesViewModel = devicesViewModel;
        _measureHistory = measureHistory;
        _appLocalizer = appLocalizer;
        _unitConverter = unitConverter;
    }

    public string TypeDescription
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public int DeviceSerial
    {
        get => GetValue<int>();
        set => SetValue(value);
    }

    public async Task Start()
    {
        // Calling Stop first means a repeated Start never attaches the handlers twice or leaves an
        // older periodic task running beside the new one.
        await Stop();

        _devicesViewModel.PropertyChanged += OnDevicesViewModelPropertyChanged;
        _measureHistory.HistoryUpdated += OnMeasureHistoryHistoryUpdated;
        _readMeasurementPeriodicTask = new PeriodicTask(TimeSpan.FromSeconds(5), ReadMeasurement);
        // The first reading runs at once, then one every 5 seconds.
        await _readMeasurementPeriodicTask.Start(true);
    }

    public async Task Stop()
    {
        // Removing a handler that was never attached does nothing on a C# event, so Stop also
        // works before any Start.
        _devicesViewModel.PropertyChanged -= OnDevicesViewModelPropertyChanged;
        _measureHistory.HistoryUpdated -= OnMeasureHistoryHistoryUpdated;
        if (_readMeasurementPeriodicTask != null)
        {
            await _readMeasurementPeriodicTask.DisposeAsync();
            _readMeasurementPeriodicTask = null;
        }
    }

    public async ValueTask DisposeAsync()
    {
        Dispose();
        await Stop();
    }

    public async Task<LineChartOptions> GetLineChartOptions()
    {
        var chartOptions = new LineChartOptions()
        {
            LanguageData = new Dictionary<string, string>()
            {
                { "ToolAlarmZones", _appLocalizer["Chart.ToolAlarmZones"] },
                { "ToolCsvExport", _appLocalizer["Chart.ToolCsvExport"] },
            },
            ShowExportToCsvToolboxButton = true,
        };

        // With no single selected device, TypeDescription and DeviceSerial keep their previous
        // values and the history is requested for serial 0.
        var device = _devicesViewModel.SingleSelectedDevice;
        if (device != null)
        {
            TypeDescription = device.Name ?? "?";
            DeviceSerial = device.Serial;
        }

        var history = await _measureHistory.GetHistory(device?.Serial ?? 0);
        if (history == null)
        {
            // Without history the options carry only the language texts and the CSV export button,
            // with no lines and no limit values.
            return chartOptions;
        }

        // keep track how many instances of the same measure point type are used
        // to add a running number to the name in the chart to let the user know
        // which series belongs to which input
        var typesUsed = new Dictionary<MeasurePointType, int>();
        // Each point is a [milliseconds, value] pair: a timestamp 90 seconds after the Unix epoch
        // becomes 90000, and the value is rounded to two decimals before NullIfInvalid is applied.
        chartOptions.Lines = history.Values.Select(v => new LineChartOptions.LineData()
        {
            Name = GetLineName(v.Type),
            Data = [.. v.Data.Select(h => new[]
            {
                // round to whole seconds; we only show datetime in "YYYY-MM-dd HH:mm:ss" format anyway
                (double?)h.TimeStampUtc.ToUnixSeconds() * 1000d,
                Math.Round(h.Value, 2).NullIfInvalid(),
            })],
            Step = (v.Type is MeasurePointType.DigitalInAlarmSum or MeasurePointType.DigitalOutAlarmSum) ? "end" : null,
        }).ToList();

        // A missing limit becomes NaN through the null fallback and is dropped, so each list keeps
        // only the limits that are actually present among the two inputs.
        var wLows = new[] { device?.Status?.AlarmLimitDisplayInput1Warning?.LowAlarm, device?.Status?.AlarmLimitDisplayInput2Warning?.LowAlarm }.Where(v => !float.IsNaN(v ?? float.NaN));
        var wHighs = new[] { device?.Status?.AlarmLimitDisplayInput1Warning?.HighAlarm, device?.Status?.AlarmLimitDisplayInput2Warning?.HighAlarm }.Where(v => !float.IsNaN(v ?? float.NaN));
        var aLows = new[] { device?.Status?.AlarmLimitDisplayInput1Alarm?.LowAlarm, device?.Status?.AlarmLimitDisplayInput2Alarm?.LowAlarm }.Where(v => !float.IsNaN(v ?? float.NaN));
        var aHighs = new[] { device?.Status?.AlarmLimitDisplayInput1Alarm?.HighAlarm, device?.Status?.AlarmLimitDisplayInput2Alarm?.HighAlarm }.Where(v => !float.IsNaN(v ?? float.NaN));
        // A limit is set only when the remaining values reduce to one distinct value: limits 10
        // and 10 give 10, 10 and 12 give null, a single 10 gives 10, and an empty list gives null.
        chartOptions.WarnLow = wLows.Distinct().Count() == 1 ? wLows.First() : null;
        chartOptions.WarnHigh = wHighs.Distinct().Count() == 1 ? wHighs.First() : null;
        chartOptions.AlarmLow = aLows.Distinct().Count() == 1 ? aLows.First() : null;
        chartOptions.AlarmHigh = aHighs.Distinct().Count() == 1 ? aHighs.First() : null;

        return chartOptions;

        string GetLineName(MeasurePointType measurePointType)
        {
            // If the localizer returns null, the enum member's name is used instead.
            var name = _appLocalizer[$"Parameter.{measurePointType}"] ?? measurePointType.ToString();
            typesUsed[measurePointType] = typesUsed.GetValueOrDefault(measurePointType, 0) + 1;
            // if the name is used more than once, add the running number to distinguish which input the series data belongs to
            if (typesUsed[measurePointType] > 1)
            {
                name = $"{name} #{typesUsed[measurePointType]}";
            }
            return $"{name} [{_unitConverter.GetUnit(measurePointType)}]";
        }
    }

    /// <summary>
    /// The token comes from the periodic task, which lets a running read be cancelled when the task
    /// is disposed.
    /// </summary>
    private async Task ReadMeasurement(CancellationToken cancellationToken)
    {
        var device = _devicesViewModel.SingleSelectedDevice;
        if (device == null)
        {
            // A tick with no single selected device does nothing and waits for the next period.
            return;
        }

        await device.ReadMeasureData(cancellationToken);
    }

    /// <summary>
    /// The serial is part of the property name, so serial 42 is reported as
    /// "DevicesMeasureHistoryViewModel.42".
    /// </summary>
    private void OnMeasureHistoryHistoryUpdated(object? sender, int serial) =>
        OnPropertyChanged($"{nameof(DevicesMeasureHistoryViewModel)}.{serial}");

    /// <summary>
    /// Every property change on the devices view model is reported under the same bare name, so
    /// listeners cannot tell which property changed.
    /// </summary>
    private void OnDevicesViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e) =>
        OnPropertyChanged(nameof(DevicesMeasureHistoryViewModel));
}
