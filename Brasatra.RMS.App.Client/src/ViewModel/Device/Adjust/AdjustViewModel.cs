/*
 * Drives a device adjustment screen: it builds one entry per measure-point series in the selected
 * device's stored history, then every five seconds refreshes each entry's live value, its
 * difference to the typed reference and its trend. It also sends acquire, adjust, reset and delete
 * commands for the selected entry. Start rebuilds Measurepoints, hooks the change events, starts
 * the periodic read and loads adjust info; Stop or DisposeAsync unhooks the events and disposes
 * the task. Each command checks the selection and the device serial, turns any
 * ApplicationException into a (false, message) result, and rereads adjust info so the entry
 * matches the device. The in-progress flags feed ButtonDisabled.
 */
using System.ComponentModel;
using System.Globalization;
using Microsoft.Extensions.Localization;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.PortDriver;
using Brasatra.RMS.App.Client.Extensions;
using Brasatra.RMS.App.Client.Model;
using Brasatra.RMS.App.Client.Tools.UnitConverter;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.Connection;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Lib.Charts;
using Brasatra.RMS.App.Lib.DevicePlatformService;
using Brasatra.RMS.Utilities.Extensions;
using Brasatra.RMS.Utilities.TPL;
using static Brasatra.RMS.App.Client.Model.ClientEnums;

namespace Brasatra.RMS.App.Client.ViewModel.Device.Adjust;

public class AdjustViewModel : BaseViewModelConnected, IAsyncDisposable
{
    private readonly DevicesViewModel _devicesViewModel;
    private readonly DevicesMeasureHistoryViewModel _measureHistory;
    private readonly IStringLocalizer<Lib.Resources.App> _appLocalizer;
    private readonly UnitConverter _unitConverter;
    private readonly SettingsData _settings;
    /// <summary>
    /// Null before Start and after Stop; the device-change handler treats null as "stopped" and
    /// then skips rebuilding the list.
    /// </summary>
    private PeriodicTask? _readMeasurementPeriodicTask;
    /// <summary>
    /// Rebuilt in place by InitMeasurepoints; an entry's Index counts earlier entries of the same
    /// type, so two humidity series get Index 0 and 1.
    /// </summary>
    public List<AdjustViewData> Measurepoints { get; set; } = [];

    public AdjustViewModel(DevicesViewModel devicesViewModel, IStringLocalizer<Lib.Resources.App> appLocalizer, DevicesMeasureHistoryViewModel measureHistory, UnitConverter unitConverter, SettingsData settings, ConnectionIndicatorViewModel connectionController) : base(connectionController)
    {
        _devicesViewModel = devicesViewModel;
        _appLocalizer = appLocalizer;
        _measureHistory = measureHistory;
        _unitConverter = unitConverter;
        _settings = settings;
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

    /// <summary>
    /// Free text from the user; GetReference parses it with comma or dot as decimal separator and
    /// yields NaN when it is empty or unparsable.
    /// </summary>
    public string Reference
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public AdjustViewData? SelectedMeasurepoint
    {
        get => GetValue<AdjustViewData?>();
        set => SetValue(value);
    }

    public bool AcquireInProgress
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool AdjustInProgress
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool ResetAdjustInProgress
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool DeleteLastInProgress
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool DeleteAllInProgress
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool ReadAdjustInfoInProgress
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    /// <summary>
    /// True while any command is running or when the connection base reports the device as not
    /// connectable.
    /// </summary>
    public bool ButtonDisabled => AcquireInProgress || AdjustInProgress || ResetAdjustInProgress || DeleteLastInProgress || DeleteAllInProgress || ReadAdjustInfoInProgress || !IsConnectable;

    public async Task Start()
    {
        // Stop runs first so that a repeated Start does not attach the handlers twice, leave a
        // second periodic task running, or refill Measurepoints while that task reads it.
        await Stop();

        await InitMeasurepoints();

        _devicesViewModel.PropertyChanged += OnDevicesViewModelPropertyChanged;
        _measureHistory.HistoryUpdated += OnMeasureHistoryHistoryUpdated;
        PropertyChanged += OnPropertyChanged;

        // Readings are refreshed every five seconds via ReadMeasurement.
        _readMeasurementPeriodicTask = new PeriodicTask(TimeSpan.FromSeconds(5), ReadMeasurement);
        await _readMeasurementPeriodicTask.Start(true);

        // InitMeasurepoints selects the first entry before OnPropertyChanged is attached, so that
        // selection triggers no read and the adjust info is loaded explicitly here.
        await ReadAdjustInfo();
    }

    public async Task Stop()
    {
        _devicesViewModel.PropertyChanged -= OnDevicesViewModelPropertyChanged;
        _measureHistory.HistoryUpdated -= OnMeasureHistoryHistoryUpdated;
        PropertyChanged -= OnPropertyChanged;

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

    /// <summary>
    /// Records one reference point: the reference must parse and lie in the entry's adjust range,
    /// and AcquireCount must be below MaxAcquireCount. Every early return still clears
    /// AcquireInProgress through the finally block.
    /// </summary>
    public async Task<(bool ok, string msg)> Acquire()
    {
        try
        {
            var refValue = GetReference();
            if (float.IsNaN(refValue))
            {
                return (false, _appLocalizer["Adjust.ReferenceInvalid"]);
            }

            AcquireInProgress = true;

            (DeviceViewModel device, AdjustViewData mp) = GetSelectedParameter();

            // The range check uses the reference as typed, before the metric conversion below.
            if (!mp.IsValidAdjustRange(refValue))
            {
                return (false, _appLocalizer["Adjust.ReferenceOutOfLimits"]);
            }

            await CheckDeviceSerial(device, mp);

            // Once AcquireCount reaches MaxAcquireCount nothing is sent and the
            // MaxAcquireCountError message is returned.
            if (mp.AcquireCount < mp.MaxAcquireCount)
            {
                // Convert value into metric unit (SI unit of measurement)
                var refValueMetric = _unitConverter.ToMetric(refValue, mp.Type);
                // Points other than air pressure are acquired with the current air pressure in
                // metric units, as the measurepoint's Value already holds it from the device. If
                // no air pressure point exists, or the point being acquired is itself air
                // pressure, NaN is passed.
                float pressure = float.NaN;
                if (mp.Type != MeasurePointType.AirPressure)
                {
                    var pressureMp = Measurepoints.Find(a => a.Type == MeasurePointType.AirPressure);
                    pressure = pressureMp?.Value ?? float.NaN;
                }

                // Sends the entry's last live reading alongside the metric reference and the
                // pressure value.
                var status = await device.Acquire(mp.Index, mp.Type, mp.Value, refValueMetric, pressure);

                if (status != RoModbusProtocoll.Status.OK)
                {
                    return (false, _appLocalizer.GetErrorStatusText(status, _appLocalizer["Common.AcquireError"]));
                }

                // Rereads so AcquireCount and the other adjust info reflect the new point; the
                // success or failure of this read is not passed on.
                await ReadAdjustInfo();

                return (true, _appLocalizer["Adjust.AcquireSuccess"]);
            }

            return (false, _appLocalizer["Adjust.MaxAcquireCountError"]);
        }
        catch (ApplicationException exception)
        {
            return (false, exception.Message);
        }
        finally
        {
            AcquireInProgress = false;
        }
    }

    /// <summary>
    /// Computes the adjustment on the device only when at least one point has been acquired;
    /// otherwise NoValuesAcquiredError is returned without any device call.
    /// </summary>
    public async Task<(bool ok, string msg)> Adjust()
    {
        try
        {
            AdjustInProgress = true;

            (DeviceViewModel device, AdjustViewData mp) = GetSelectedParameter();

            await CheckDeviceSerial(device, mp);

            if (mp.AcquireCount > 0)
            {
                var status = await device.Adjust(mp.Index, mp.Type);

                if (status != RoModbusProtocoll.Status.OK)
                {
                    return (false, _appLocalizer.GetErrorStatusText(status, _appLocalizer["Common.AdjustError"]));
                }

                await ReadAdjustInfo();

                return (true, _appLocalizer["Adjust.AdjustSuccess"]);
            }

            return (false, _appLocalizer["Adjust.NoValuesAcquiredError"]);
        }
        catch (ApplicationException exception)
        {
            return (false, exception.Message);
        }
        finally
        {
            AdjustInProgress = false;
        }
    }

    /// <summary>
    /// No acquire-count precondition; only selection, adjust info and device serial are checked.
    /// </summary>
    public async Task<(bool ok, string msg)> ResetAdjust()
    {
        try
        {
            ResetAdjustInProgress = true;

            (DeviceViewModel device, AdjustViewData mp) = GetSelectedParameter();

            await CheckDeviceSerial(device, mp);

            var status = await device.ResetAdjust(mp.Index, mp.Type);

            if (status != RoModbusProtocoll.Status.OK)
            {
                return (false, _appLocalizer.GetErrorStatusText(status, _appLocalizer["Common.ResetAdjustError"]));
            }

            await ReadAdjustInfo();

            return (true, _appLocalizer["Adjust.ResetAdjustSuccess"]);
        }
        catch (ApplicationException exception)
        {
            return (false, exception.Message);
        }
        finally
        {
            ResetAdjustInProgress = false;
        }
    }

    /// <summary>
    /// Removes every acquired point for the selected entry, then rereads the adjust info.
    /// </summary>
    public async Task<(bool ok, string msg)> DeleteAllAcquired()
    {
        try
        {
            DeleteAllInProgress = true;

            (DeviceViewModel device, AdjustViewData mp) = GetSelectedParameter();

            await CheckDeviceSerial(device, mp);

            var status = await device.DeleteAllAcquired(mp.Index, mp.Type);

            if (status != RoModbusProtocoll.Status.OK)
            {
                return (false, _appLocalizer.GetErrorStatusText(status, _appLocalizer["Common.DeleteAllAcquiredError"]));
            }

            await ReadAdjustInfo();

            return (true, _appLocalizer["Adjust.DeleteAllAcquiredSuccess"]);
        }
        catch (ApplicationException exception)
        {
            return (false, exception.Message);
        }
        finally
        {
            DeleteAllInProgress = false;
        }
    }

    public async Task<(bool ok, string msg)> DeleteLastAcquired()
    {
        try
        {
            DeleteLastInProgress = true;

            (DeviceViewModel device, AdjustViewData mp) = GetSelectedParameter();

            await CheckDeviceSerial(device, mp);

            // AcquireCount - 1 is the zero-based index of the newest point: with 3 acquired, index
            // 2 is deleted.
            var status = await device.DeleteAcquired(mp.Index, mp.Type, mp.AcquireCount - 1);

            if (status != RoModbusProtocoll.Status.OK)
            {
                return (false, _appLocalizer.GetErrorStatusText(status, _appLocalizer["Common.DeleteLastAcquiredError"]));
            }

            await ReadAdjustInfo();

            return (true, _appLocalizer["Adjust.DeleteLastAcquiredSuccess"]);
        }
        catch (ApplicationException exception)
        {
            return (false, exception.Message);
        }
        finally
        {
            DeleteLastInProgress = false;
        }
    }

    /// <summary>
    /// Loads adjust info for the selected entry. It passes needAdjustInfo false because this is the
    /// call that fills AdjustInfoExist, which every other command requires. Because it catches its
    /// own ApplicationException, callers such as the async void handlers receive a failed result
    /// instead of an exception when nothing is selected.
    /// </summary>
    public async Task<(bool ok, string msg)> ReadAdjustInfo()
    {
        try
        {
            ReadAdjustInfoInProgress = true;

            (DeviceViewModel device, AdjustViewData mp) = GetSelectedParameter(needAdjustInfo: false);

            await CheckDeviceSerial(device, mp);

            (var status, var adjustInfo) = await device.ReadAdjustInfo(mp.Index, mp.Type);
            if (status != RoModbusProtocoll.Status.OK)
            {
                // Unlike the other commands, the device status is not included in this message.
                return (false, _appLocalizer["Adjust.ReadAdjustInfoError"]);
            }

            mp.ApplyAdjustInfo(adjustInfo);

            return (true, _appLocalizer["Adjust.ReadAdjustInfoSuccess"]);
        }
        catch (ApplicationException exception)
        {
            return (false, exception.Message);
        }
        finally
        {
            ReadAdjustInfoInProgress = false;
        }
    }

    /// <summary>
    /// Builds chart lines from the selected device's history and, as a side effect, updates
    /// TypeDescription and DeviceSerial. Without a selection, history is requested for serial 0.
    /// </summary>
    public async Task<LineChartOptions> GetLineChartOptions()
    {
        var chartOptions = new LineChartOptions
        {
            LanguageData = new Dictionary<string, string>
            {
                { "ToolAlarmZones", _appLocalizer["Chart.ToolAlarmZones"] },
                { "ToolCsvExport", _appLocalizer["Chart.ToolCsvExport"] },
            },
            ShowExportToCsvToolboxButton = true,
        };

        var device = _devicesViewModel.SingleSelectedDevice;
        if (device != null)
        {
            TypeDescription = device.Name ?? "?";
            DeviceSerial = device.Serial;
        }

        var deviceSerial = device?.Serial ?? 0;
        var deviceHistory = await _measureHistory.GetHistory(deviceSerial);
        if (deviceHistory == null)
        {
            return chartOptions;
        }

        // A type's lines get a numeric suffix only when its count here is above 1.
        Dictionary<MeasurePointType, int> typeCount = deviceHistory.Values.GroupBy(x => x.Type).ToDictionary(x => x.Key, x => x.Count());

        // The suffix number is how many earlier series share the type: for types [Temperature,
        // Humidity, Temperature] the lines are Temperature #1, Humidity, Temperature #2. Each
        // point is [Unix milliseconds, value rounded to 2 decimals or null].
        chartOptions.Lines = deviceHistory.Values.Select(v => new LineChartOptions.LineData
        {
            Name = GetTypeName(v.Type, deviceHistory.Values.Take(deviceHistory.Values.IndexOf(v)).Count(x => x.Type == v.Type), addIndex: typeCount[v.Type] > 1),
            Data = v.Data.Select(h => new double?[]
            {
                h.TimeStampUtc.ToUnixSeconds() * 1000,
                Math.Round(h.Value, 2).NullIfInvalid()
            }).ToArray(),
            Step = v.Type is MeasurePointType.DewPoint or MeasurePointType.AdsorptionDewPoint ? "end" : null
        }).ToList();

        return chartOptions;
    }

    /// <summary>
    /// Throws ApplicationException on a serial mismatch; every public command catches it and
    /// returns the message.
    /// </summary>
    private async Task CheckDeviceSerial(DeviceViewModel device, AdjustViewData mp)
    {
        var isDeviceSerialOk = await device.CheckDeviceSerial();
        if (!isDeviceSerialOk)
        {
            throw new ApplicationException(_appLocalizer["Common.WrongDevice"]);
        }
    }

    /// <summary>
    /// Validates selection for commands; needAdjustInfo false lets ReadAdjustInfo run before any
    /// adjust info has been loaded.
    /// </summary>
    private (DeviceViewModel device, AdjustViewData mp) GetSelectedParameter(bool needAdjustInfo = true)
    {
        // Abbruch wenn nicht genau ein Gerät gewählt ist
        var device = _devicesViewModel.SingleSelectedDevice;
        if (device == null)
        {
            throw new ApplicationException(_appLocalizer["Adjust.NoDeviceSelected"]);
        }

        // Abbruch wenn kein Parameter vorhanden ist
        var measurepoint = SelectedMeasurepoint;
        if (measurepoint == null)
        {
            throw new ApplicationException(_appLocalizer["Adjust.NoParameterSelected"]);
        }

        // Abbruch wenn kein Abgleich vorhanden ist
        if (needAdjustInfo && !measurepoint.AdjustInfoExist)
        {
            throw new ApplicationException(_appLocalizer["Adjust.NoAdjustInfo"]);
        }

        return (device, measurepoint);
    }

    /// <summary>
    /// Rereads adjust info whenever the selected entry changes; ReadAdjustInfo catches its own
    /// failures, so this async void handler does not throw them.
    /// </summary>
    private async void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(SelectedMeasurepoint))
        {
            await ReadAdjustInfo();
        }
    }

    /// <summary>
    /// Clears the list and selection first, so both stay empty when no single device is selected or
    /// it has no history.
    /// </summary>
    private async Task InitMeasurepoints()
    {
        Measurepoints.Clear();
        SelectedMeasurepoint = null;

        var device = _devicesViewModel.SingleSelectedDevice;
        if (device == null)
        {
            return;
        }

        var deviceHistory = await _measureHistory.GetHistory(device.Serial);
        if (deviceHistory == null)
        {
            return;
        }

        foreach (var mp in deviceHistory.Values)
        {
            // The last stored value seeds Value and CurrentValue until the first live reading
            // arrives.
            var lastMeasure = mp.Data[^1].Value;

            var countMpType = deviceHistory.Values.Count(x => x.Type == mp.Type);

            // Index is the count of same-type entries added so far, so it matches the index the
            // device and measurement data use for that type.
            AdjustViewData adjustViewData = new(_unitConverter, _appLocalizer)
            {
                Type = mp.Type,
                Index = Measurepoints.Count(x => x.Type == mp.Type),
                Value = lastMeasure,
                CurrentValue = _unitConverter.FormatWithUnit(lastMeasure, mp.Type)
            };
            adjustViewData.Name = GetTypeName(adjustViewData.Type, adjustViewData.Index, addIndex: countMpType > 1);

            Measurepoints.Add(adjustViewData);
        }

        if (Measurepoints.Count > 0)
        {
            SelectedMeasurepoint = Measurepoints[0];
        }
    }

    /// <summary>
    /// Runs on the periodic task; the cancellation check after the await keeps a stopped task from
    /// writing values into a list that may be rebuilt.
    /// </summary>
    private async Task ReadMeasurement(CancellationToken cancellationToken)
    {
        var device = _devicesViewModel.SingleSelectedDevice;
        if (device == null)
        {
            return;
        }

        var measurement = await device.ReadMeasureData(cancellationToken);
        if (measurement == null)
        {
            return;
        }

        if (cancellationToken.IsCancellationRequested)
        {
            return;
        }

        await UpdateMeasurepoints(device.Serial, measurement);
    }

    /// <summary>
    /// Entries for which the measurement has no value of that index and type keep their previous
    /// display.
    /// </summary>
    private async Task UpdateMeasurepoints(int deviceSerial, MeasurementData measurement)
    {
        foreach (var mp in Measurepoints)
        {
            var measured = measurement.ValueByType(mp.Index, mp.Type);
            if (measured == null)
            {
                continue;
            }

            mp.Value = measured.Value;
            mp.CurrentValue = _unitConverter.GetWithUnit(mp.Value, mp.Type);
            // With an empty or invalid reference, GetReference gives NaN, so the difference is
            // formatted from NaN.
            mp.Difference = _unitConverter.FormatWithUnit(_unitConverter.Convert(mp.Value, mp.Type) - GetReference(), mp.Type);

            // The trend window length comes from settings in minutes and is classified against the
            // configured stability threshold.
            var trend = await _measureHistory.CalcTrend(deviceSerial, mp.Type, mp.Index, TimeSpan.FromMinutes(_settings.TrendDurationMinutes));
            mp.Trend = GetTrend(trend, _settings.TrendStability);
        }
    }

    /// <summary>
    /// With stability 0.1: 0.15 gives Up, -0.15 gives Down, 0.05 or exactly 0.1 gives Stable, and
    /// NaN gives None.
    /// </summary>
    private static Trend GetTrend(float trend, float stability)
    {
        if (float.IsNaN(trend))
        {
            return Trend.None;
        }

        if (trend > stability)
        {
            return Trend.Up;
        }

        if (trend < -1 * stability)
        {
            return Trend.Down;
        }

        return Trend.Stable;
    }

    /// <summary>
    /// Uses the localized parameter name, appends a one-based number when the type occurs more than
    /// once, then the unit: index 1 gives "&lt;name&gt; #2 [&lt;unit&gt;]".
    /// </summary>
    private string GetTypeName(MeasurePointType measurePointType, int index, bool addIndex)
    {
        var name = _appLocalizer[$"Parameter.{measurePointType}"] ?? measurePointType.ToString();
        if (addIndex)
        {
            name = $"{name} #{index + 1}";
        }
        return $"{name} [{_unitConverter.GetUnit(measurePointType)}]";
    }

    /// <summary>
    /// The raised property name carries the serial so listeners can tell which device's history
    /// changed.
    /// </summary>
    private void OnMeasureHistoryHistoryUpdated(object? sender, int serial)
    {
        OnPropertyChanged($"{nameof(DevicesMeasureHistoryViewModel)}.{serial}");
    }

    /// <summary>
    /// "12,5" and "12.5" both give 12.5; any parse exception yields NaN instead of propagating.
    /// </summary>
    private float GetReference()
    {
        try
        {
            return string.IsNullOrEmpty(Reference) ? float.NaN : float.Parse(Reference.Replace(",", "."), CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return float.NaN;
        }
    }

    /// <summary>
    /// Any change on the devices view model raises a generic history change; only a change of
    /// SelectedDevices rebuilds the list.
    /// </summary>
    private async void OnDevicesViewModelPropertyChanged(object? sender, PropertyChangedEventArgs? e)
    {
        // occur when connection to device is interrupted and devices will be discovered again
        OnPropertyChanged(nameof(DevicesMeasureHistoryViewModel));

        if (e?.PropertyName == nameof(DevicesViewModel.SelectedDevices))
        {
            if (_readMeasurementPeriodicTask != null)
            {
                // The periodic read is stopped before the list is cleared and refilled so
                // ReadMeasurement does not iterate it mid-rebuild.
                await _readMeasurementPeriodicTask.Stop();
                await InitMeasurepoints();
                await ReadAdjustInfo();
                // Checked again because Stop may have disposed and cleared the task during the
                // awaits above.
                if (_readMeasurementPeriodicTask != null)
                {
                    await _readMeasurementPeriodicTask.Start(true);
                }
            }
        }
    }
}
