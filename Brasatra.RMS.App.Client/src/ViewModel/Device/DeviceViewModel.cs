using System.Globalization;
using Brasatra.RMS.App.Client.Tools.Firmware;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.DeviceManager;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Brasatra.RMS.App.Lib.DeviceDriver.Rms;
using Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;
using wDevicePortable.Driver;
using wDevicePortable.Driver.AdjustInfo;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Log;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.Driver.Status;
using wDevicePortable.Driver.Test;
using ModbusStatus = wDevicePortable.PortDriver.RoModbusProtocoll.Status;

namespace Brasatra.RMS.App.Client.ViewModel.Device;

/// <summary>
/// One device of the list: its identity, state and operations. Every access to the driver goes
/// through one lock, so only one operation runs at a time, and its outcome updates IsOnline.
/// </summary>
public class DeviceViewModel : BaseViewModel, IDevice
{
    /// <summary>
    /// The device's own access point, joined to reach it.
    /// </summary>
    public record SoftApSettings(string Ssid, string Password);

    /// <summary>
    /// What is stored of a device; the port type is kept by name.
    /// </summary>
    public class SaveModel
    {
        public string PortType { get; set; } = string.Empty;
        public string Address { get; set; } = string.Empty;
        public RmsDeviceIdentify Identify { get; set; }
        public SoftApSettings? UseSoftApSettings { get; set; }
        public DateTime AddedAt { get; set; }
    }

    private readonly IRmsDevice _device;
    private readonly DevicesMeasureHistoryViewModel _measureHistory;
    private readonly SemaphoreSlim _deviceLock = new(1, 1);

    /// <summary>
    /// The last identity known to be this device's; a failed or foreign identify read leaves the
    /// driver's own Identify null or describing another device.
    /// </summary>
    private RmsDeviceIdentify _identify;

    public event EventHandler? OnlineChanged;

    public DeviceViewModel(IRmsDevice device, DevicesMeasureHistoryViewModel measureHistory, SoftApSettings? softApSettings, UdpDiscoveryAnswer? udpDiscoveryAnswer)
    {
        _device = device;
        _measureHistory = measureHistory;
        _identify = device.Identify;
        UseSoftApSettings = softApSettings;
        UdpDiscoveryAnswer = udpDiscoveryAnswer;
        FirmwareVersionString = _identify.FirmwareVersionString;
        // Only a device that has just answered carries a status.
        IsOnline = device.Status != null;
        RmsOnline = device.Status?.RmsOnline;
    }

    public DateTime AddedAt { get; set; }

    public int Serial => _identify.Serial;
    public string Name => _identify.Name;
    public int FirmwareId => _identify.FirmwareId;
    public int DeviceType => _identify.DeviceType ?? 0;
    public string? FirmwareVersionString { get; set; }
    public string? MacAddress => _identify.MacAddess;
    public string? RPC => _identify.RPC;
    public string Address => _device.PortAddress;
    public Type PortType => _device.PortType;
    public IList<object> Properties => _device.Properties;
    public RmsDeviceStatus? Status => _device.Status;
    public string? ConnectedWifiSsid => Status?.ConnectedWifiSsid;
    public bool? RmsOnline { get => GetValue<bool?>(); set => SetValue(value); }
    public string TimeDeviation => Status?.DeviceTimeDeviation is { } deviation ? $"{deviation.TotalSeconds:0} s" : string.Empty;

    /// <summary>
    /// Set after a firmware update, so the next ReadStatus reads the identity with the new version.
    /// </summary>
    public bool ForceUpdateStatus { get; set; }

    public SoftApSettings? UseSoftApSettings { get; }
    public UdpDiscoveryAnswer? UdpDiscoveryAnswer { get; }
    public List<MeasureViewData> Values { get; set; } = [];
    public FirmwareUpdateInfo? FirmwareUpdateInfo { get; set; }

    /// <summary>
    /// An empty URL hides its button.
    /// </summary>
    public string OnlineManualUrl { get; private set; } = string.Empty;
    public string DataSheetUrl { get; private set; } = string.Empty;
    public string QuickSetupGuideUrl { get; private set; } = string.Empty;

    public bool IsOnline
    {
        get => GetValue<bool>();
        private set
        {
            if (GetValue<bool>() == value)
                return;
            SetValue(value);
            OnlineChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public bool Online => IsOnline;

    public bool HasMeasurement => _device.HasMeasurement;
    public bool HasAdjust => _device.HasAdjust;
    public bool HasLogging => _device.HasLogging;
    public bool HasAuditTrail => _device.HasAuditTrail;
    public bool HasRmsPairing => _device.HasRmsPairing;
    public bool IsNetworkDevice => _device.IsNetworkDevice;
    public bool HasSwitchValueAction => _device.HasSwitchValueAction;
    public bool CanReset => _device.HasResetCommand;

    /// <summary>
    /// Converters are run through their own web pages, not through the RMS protocol.
    /// </summary>
    public bool IsWebGui => _device is RmsConverter;

    public SaveModel ToSaveModel() => new()
    {
        PortType = $"{PortType.FullName}, {PortType.Assembly.GetName().Name}",
        Address = Address,
        Identify = _identify,
        UseSoftApSettings = UseSoftApSettings,
        AddedAt = AddedAt,
    };

    public static DeviceViewModel FromSaveModel(IDeviceDriverFactory deviceDriverFactory, IRmsRfDeviceController rmsRfDeviceController, DevicesMeasureHistoryViewModel measureHistory, SaveModel saveModel)
    {
        var portType = Type.GetType(saveModel.PortType, true)!;
        // The factory knows no converters; their web-interface port type is private to RmsConverter.
        var device = portType.DeclaringType == typeof(RmsConverter)
            ? new RmsConverter((uint)saveModel.Identify.Serial, saveModel.Address)
            : deviceDriverFactory.CreateRmsDevice(portType, saveModel.Address, saveModel.Identify.FirmwareId, saveModel.Identify.PropertyId);
        device.RestoreIdentify(saveModel.Identify);

        // Radio devices get their real driver from the controller when it (re)starts.
        if (device is RmsRfDevice rfDevice)
            rmsRfDeviceController.AddPairedDevice(rfDevice);

        return new DeviceViewModel(device, measureHistory, saveModel.UseSoftApSettings, null) { AddedAt = saveModel.AddedAt };
    }

    public async Task<bool> CheckDeviceSerial()
    {
        if (_device is RmsConverter converter)
        {
            await Execute(async () =>
            {
                await converter.CheckStatus();
                return converter.Status != null ? ModbusStatus.Ok : ModbusStatus.ConnectionFailed;
            });
            return IsOnline;
        }

        var status = await Execute(async () =>
        {
            var result = await _device.ReadIdentify();
            if (result == ModbusStatus.Ok && _device.Identify.Serial == Serial)
            {
                _identify = _device.Identify;
                FirmwareVersionString = _identify.FirmwareVersionString;
                return result;
            }

            // The driver is set back to this device's identity; another device answering means
            // this one is not reachable at the address.
            _device.RestoreIdentify(_identify);
            return result == ModbusStatus.Ok ? ModbusStatus.ConnectionFailed : result;
        });
        return status == ModbusStatus.Ok;
    }

    /// <summary>
    /// Every read, successful or not, goes into the measure history; null when nothing was read.
    /// </summary>
    public async Task<MeasurementData?> ReadMeasureData(CancellationToken cancellationToken = default)
    {
        if (!HasMeasurement)
            return null;

        var (status, data) = await Execute(() => _device.Read(new MeasurementData(), cancellationToken), cancellationToken);
        if (status != ModbusStatus.Ok || data == null)
        {
            await _measureHistory.AddNaN(this);
            return null;
        }

        // The device's measure time is used only while its clock is in step with this one.
        await _measureHistory.AddMeasureData(this, data, ignoreDeviceMeasureTime: Status?.DeviceTimeDeviation?.Duration() > TimeSpan.FromSeconds(10));
        return data;
    }

    public async Task ReadStatus(CancellationToken cancellationToken = default)
    {
        if (ForceUpdateStatus)
            ForceUpdateStatus = !await CheckDeviceSerial();
        else
            await Execute(() => _device.ReadStatus(cancellationToken), cancellationToken);

        RmsOnline = Status?.RmsOnline;
    }

    public Task<ModbusStatus> ReadProperties(CancellationToken cancellationToken = default) =>
        Execute(() => _device.ReadProperties(cancellationToken), cancellationToken);

    public Task<ModbusStatus> WriteProperties(CancellationToken cancellationToken = default) =>
        Execute(() => _device.WriteProperties(cancellationToken), cancellationToken);

    /// <summary>
    /// Null when the device does not support T.
    /// </summary>
    public T? CreateSpecific<T>() where T : class => _device.CreateSpecific<T>();

    public Task<(ModbusStatus status, T instance)> Read<T>(T instance, CancellationToken cancellationToken = default, Action<decimal>? progressPercentCallback = null) where T : class =>
        Execute(() => _device.Read(instance, cancellationToken, progressPercentCallback), cancellationToken);

    public Task<ModbusStatus> Write<T>(T data, CancellationToken cancellationToken = default) where T : class =>
        Execute(() => _device.Write(data, cancellationToken), cancellationToken);

    public Task<(ModbusStatus status, LogData logData)> ReadLogData(DateTime fromUtc, DateTime toUtc, CancellationToken cancellationToken, Action<decimal> progressPercentCallback) =>
        Execute(() => _device.ReadLogData(fromUtc, toUtc, cancellationToken, progressPercentCallback), cancellationToken);

    public Task<ModbusStatus> ResetDevice() => Execute(() => _device.ResetDevice());

    /// <summary>
    /// Toggles the output shown as the value at the given position.
    /// </summary>
    public Task<ModbusStatus> SwitchValue(byte index)
    {
        if (_device.CreateSpecific<TestDataSwitchValue>() is not { } data)
            return Task.FromResult(ModbusStatus.UnknownType);

        data.Index = index;
        return Write(data);
    }

    public Task<ModbusStatus> UpdateFirmware(Stream firmware, Action<decimal> progressPercentCallback) =>
        Execute(() => _device.UpdateFirmware(firmware, progressPercentCallback));

    public Task<(ModbusStatus status, AdjustInfoData adjustInfo)> ReadAdjustInfo(int index, MeasurePointType measureType) =>
        Execute(() => _device.ReadAdjustInfo(index, measureType));

    public Task<ModbusStatus> Acquire(int index, MeasurePointType measureType, float value, float reference, float pressure) =>
        Execute(() => _device.Acquire(index, measureType, value, reference, pressure));

    public Task<ModbusStatus> Adjust(int index, MeasurePointType measureType) =>
        Execute(() => _device.Adjust(index, measureType));

    public Task<ModbusStatus> ResetAdjust(int index, MeasurePointType measureType) =>
        Execute(() => _device.ResetAdjust(index, measureType));

    public Task<ModbusStatus> DeleteAcquired(int index, MeasurePointType measureType, int deleteIndex) =>
        Execute(() => _device.DeleteAcquired(index, measureType, deleteIndex));

    public Task<ModbusStatus> DeleteAllAcquired(int index, MeasurePointType measureType) =>
        Execute(() => _device.DeleteAllAcquired(index, measureType));

    /// <summary>
    /// Without an entry in the device info file no document is offered and no update is known.
    /// </summary>
    public void InitDeviceInfo(RmsDeviceInfo? deviceInfo)
    {
        OnlineManualUrl = deviceInfo?.OnlineManualUrl ?? string.Empty;
        DataSheetUrl = deviceInfo?.DataSheetUrl ?? string.Empty;
        QuickSetupGuideUrl = deviceInfo?.QuickSetupGuideUrl ?? string.Empty;
        FirmwareUpdateInfo = string.IsNullOrWhiteSpace(deviceInfo?.FileName)
            ? null
            : new FirmwareUpdateInfo
            {
                FirmwareId = deviceInfo.FirmwareId,
                Version = deviceInfo.Version,
                DisplayVersion = deviceInfo.DisplayVersion,
                FileUrl = deviceInfo.FileName,
            };
    }

    /// <summary>
    /// Index 0 is the warning limit, 1 the alarm limit.
    /// </summary>
    public bool HasRmsLimit(int index, MeasurePointType measureType) =>
        GetRmsLimit(index, measureType) is { } limit && !(float.IsNaN(limit.LowAlarm) && float.IsNaN(limit.HighAlarm));

    public string GetRmsLimitString(int index, MeasurePointType measureType) =>
        GetRmsLimit(index, measureType) is { } limit ? $"{FormatLimit(limit.LowAlarm)} / {FormatLimit(limit.HighAlarm)}" : string.Empty;

    /// <summary>
    /// The first value of the type tells the input: the first value is input 1, the second input 2.
    /// </summary>
    private IStatusData_AlarmLimitDisplay? GetRmsLimit(int index, MeasurePointType measureType) =>
        (Values.FindIndex(v => v.Type == measureType), index) switch
        {
            (0, 0) => Status?.AlarmLimitDisplayInput1Warning,
            (0, 1) => Status?.AlarmLimitDisplayInput1Alarm,
            (1, 0) => Status?.AlarmLimitDisplayInput2Warning,
            (1, 1) => Status?.AlarmLimitDisplayInput2Alarm,
            _ => null,
        };

    private static string FormatLimit(float value) => float.IsNaN(value) ? "--" : value.ToString("0.##", CultureInfo.CurrentCulture);

    private async Task<ModbusStatus> Execute(Func<Task<ModbusStatus>> action, CancellationToken cancellationToken = default) =>
        (await Execute(async () => (await action(), true), cancellationToken)).status;

    /// <summary>
    /// A timeout, a failed connection or an exception from the port marks the device offline; any
    /// answer marks it online.
    /// </summary>
    private async Task<(ModbusStatus status, T result)> Execute<T>(Func<Task<(ModbusStatus, T)>> action, CancellationToken cancellationToken = default)
    {
        await _deviceLock.WaitAsync(cancellationToken);
        try
        {
            var result = await action();
            IsOnline = result.Item1 is not (ModbusStatus.Timeout or ModbusStatus.ConnectionFailed);
            return result;
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            IsOnline = false;
            return (ModbusStatus.ConnectionFailed, default!);
        }
        finally
        {
            _deviceLock.Release();
        }
    }
}
