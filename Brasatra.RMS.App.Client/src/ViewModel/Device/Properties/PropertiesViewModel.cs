using System.Collections.ObjectModel;
using System.ComponentModel;
using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.Extensions;
using Brasatra.RMS.App.Client.Tools.Firmware;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.Connection;
using Brasatra.RMS.App.Client.ViewModel.Properties;
using wDevicePortable.Driver.SensorData;
using static wDevicePortable.PortDriver.RoModbusProtocoll;

namespace Brasatra.RMS.App.Client.ViewModel.Device.Properties;

/// <summary>
/// Configuration tab of the single selected device: reads its property blocks into editable
/// PropertyViewData, writes them back, and writes an NTC sensor curve from the device info file.
/// Every command returns (result, message); a failure message is meant for a snackbar.
/// </summary>
public class PropertiesViewModel : BaseViewModelConnected
{
    // Wi-Fi credentials are edited on the Connection tab, not here.
    private const string _hiddenCategories = "Wifi,";

    private readonly DevicesViewModel _devicesViewModel;
    private readonly IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> _appLocalizer;
    private readonly IStringLocalizer<Brasatra.RMS.App.Lib.Resources.Devices> _devicesLocalizer;
    private readonly DeviceInfoFile _deviceInfoFile;

    // The device whose blocks fill Properties; Write refuses to send them to another one.
    private DeviceViewModel? _readDevice;

    public PropertiesViewModel(DevicesViewModel devicesViewModel, IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> appLocalizer,
        IStringLocalizer<Brasatra.RMS.App.Lib.Resources.Devices> devicesLocalizer, DeviceInfoFile deviceInfoFile,
        ConnectionIndicatorViewModel connectionController) : base(connectionController)
    {
        _devicesViewModel = devicesViewModel;
        _appLocalizer = appLocalizer;
        _devicesLocalizer = devicesLocalizer;
        _deviceInfoFile = deviceInfoFile;

        SetValue(new ObservableCollection<PropertyViewData>(), nameof(Properties));

        _devicesViewModel.PropertyChanged += DevicesViewModelOnPropertyChanged;
        Init();
    }

    public IList<PropertyViewData> Properties => GetValue<IList<PropertyViewData>>();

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

    public string ReadWriteStatus
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public string SensorDataWriteStatus
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public string SensorDataFileName
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public string DebugErrorMessage
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public bool IsBusy
    {
        get => GetValue<bool>();
        set
        {
            SetValue(value);
            OnPropertyChanged(nameof(ReadEnable));
            OnPropertyChanged(nameof(WriteEnable));
        }
    }

    public bool ReadEnable => !IsBusy && _devicesViewModel.SingleSelectedDevice != null;

    /// <summary>Writing needs properties read from the selected device first.</summary>
    public bool WriteEnable => ReadEnable && _readDevice == _devicesViewModel.SingleSelectedDevice && Properties.Count > 0;

    public IEnumerable<NtcSensorData> SensorDataFiles
    {
        get => GetValue<IEnumerable<NtcSensorData>>() ?? [];
        private set => SetValue(value);
    }

    public NtcSensorData? SelectedSensorDataFile
    {
        get => GetValue<NtcSensorData?>();
        set => SetValue(value);
    }

    /// <summary>The sensor card shows only when the device takes a curve and the device info file has some for it.</summary>
    public bool HasSensorDataFile
    {
        get => GetValue<bool>();
        private set => SetValue(value);
    }

    /// <summary>
    /// Resets the view to the currently selected device: header, empty property list and the
    /// sensor curves offered for its firmware id.
    /// </summary>
    public void Init()
    {
        var device = _devicesViewModel.SingleSelectedDevice;
        _readDevice = null;
        Properties.Clear();
        TypeDescription = device?.Name ?? "?";
        DeviceSerial = device?.Serial ?? 0;
        ReadWriteStatus = string.Empty;
        SensorDataWriteStatus = string.Empty;
        SensorDataFileName = string.Empty;
        DebugErrorMessage = string.Empty;
        SelectedSensorDataFile = null;
        SensorDataFiles = device == null ? [] : _deviceInfoFile.Devices.Where(d => d.FirmwareId == device.FirmwareId)
            .SelectMany(d => d.SensorData).DistinctBy(s => s.Name).ToList();
        HasSensorDataFile = SensorDataFiles.Any() && device?.CreateSpecific<NtcCurveSensorData>() != null;
        OnPropertyChanged(nameof(ReadEnable));
        OnPropertyChanged(nameof(WriteEnable));
    }

    public async Task<(bool result, string message)> Read()
    {
        var device = _devicesViewModel.SingleSelectedDevice;
        if (device == null)
            return (false, _appLocalizer["Common.NoDeviceSelected"]);

        return await RunCommand(device, () => ReadWriteStatus = string.Empty, async () =>
        {
            ReadWriteStatus = _appLocalizer["Common.Reading"];
            var status = await device.ReadProperties();
            if (status != Status.Ok)
                return (false, _appLocalizer.GetErrorStatusText(status, _appLocalizer["Common.CommunicationError"]));

            ExecuteWithoutEventRaising(() =>
            {
                Properties.Clear();
                var viewGenerator = new PropertyViewGenerator(_devicesLocalizer);
                for (int i = 0; i < device.Properties.Count; i++)
                {
                    foreach (var item in viewGenerator.GetPropertyViewData(device.Properties[i], _hiddenCategories, i))
                        Properties.Add(item);
                }
            });
            _readDevice = device;
            OnPropertyChanged(nameof(Properties));

            if (HasSensorDataFile)
            {
                var (sensorStatus, sensorData) = await device.Read(device.CreateSpecific<NtcCurveSensorData>()!);
                SensorDataFileName = sensorStatus == Status.Ok ? sensorData.Name : string.Empty;
            }

            ReadWriteStatus = _appLocalizer["Common.ReadSuccess"];
            return (true, string.Empty);
        });
    }

    public async Task<(bool result, string message)> Write()
    {
        var device = _devicesViewModel.SingleSelectedDevice;
        if (device == null || device != _readDevice)
            return (false, _appLocalizer["Common.WrongDevice"]);

        var read = device.Properties.ToList();
        return await RunCommand(device, () => ReadWriteStatus = string.Empty, async () =>
        {
            // The serial check re-identifies the device, which rebuilds its property objects empty; the ones read
            // carry the values the view hides (e.g. the Wi-Fi list), so those are written.
            for (int i = 0; i < read.Count && i < device.Properties.Count; i++)
                device.Properties[i] = read[i];
            try
            {
                for (int i = 0; i < device.Properties.Count; i++)
                    PropertyViewGenerator.SetProperties(device.Properties[i], Properties.Where(p => p.PropertyIndex == i));
            }
            catch (ApplicationException ex)
            {
                // SetProperties names the display name of the value it could not convert.
                return (false, $"{_appLocalizer["Properties.InvalidValue"]}: {ex.Message}");
            }

            ReadWriteStatus = _appLocalizer["Common.Writing"];
            var status = await device.WriteProperties();
            if (status != Status.Ok)
                return (false, await GetWriteErrorText(device, status));

            ReadWriteStatus = _appLocalizer["Common.WriteSuccess"];
            return (true, string.Empty);
        });
    }

    public async Task<(bool result, string message)> WriteSensorData()
    {
        var device = _devicesViewModel.SingleSelectedDevice;
        var file = SelectedSensorDataFile;
        if (device == null)
            return (false, _appLocalizer["Common.NoDeviceSelected"]);
        if (file == null)
            return (false, string.Empty);

        return await RunCommand(device, () => SensorDataWriteStatus = string.Empty, async () =>
        {
            var sensorData = device.CreateSpecific<NtcCurveSensorData>();
            if (sensorData == null)
                return (false, _appLocalizer["Common.ErrorOccured"]);

            sensorData.Name = file.Name;
            sensorData.Entries = file.Entries;
            SensorDataWriteStatus = _appLocalizer["Common.Writing"];
            var status = await device.Write(sensorData);
            if (status != Status.Ok)
                return (false, await GetWriteErrorText(device, status));

            SensorDataFileName = file.Name;
            SensorDataWriteStatus = _appLocalizer["Common.WriteSuccess"];
            return (true, string.Empty);
        });
    }

    public override void Dispose()
    {
        _devicesViewModel.PropertyChanged -= DevicesViewModelOnPropertyChanged;
        base.Dispose();
    }

    /// <summary>
    /// Common frame of all commands: one at a time, only on the selected device still answering
    /// with its serial, exceptions turned into a message. On failure clearStatus empties the
    /// status line, because the message goes to the caller.
    /// </summary>
    private async Task<(bool result, string message)> RunCommand(DeviceViewModel device, Action clearStatus, Func<Task<(bool result, string message)>> command)
    {
        if (IsBusy)
            return (false, string.Empty);

        (bool result, string message) outcome;
        IsBusy = true;
        DebugErrorMessage = string.Empty;
        try
        {
            outcome = await device.CheckDeviceSerial() ? await command() : (false, _appLocalizer["Common.WrongDevice"]);
        }
        catch (Exception ex)
        {
            // The exception text is shown only with a debugger attached.
            DebugErrorMessage = System.Diagnostics.Debugger.IsAttached ? ex.ToString() : string.Empty;
            outcome = (false, _appLocalizer["Common.ErrorOccured"]);
        }
        finally
        {
            IsBusy = false;
        }

        if (!outcome.result)
            clearStatus();
        return outcome;
    }

    /// <summary>A refused write is mostly a device outside configuration mode; its status tells.</summary>
    private async Task<string> GetWriteErrorText(DeviceViewModel device, Status status)
    {
        await device.ReadStatus();
        return device.Status?.WriteProtected == true
            ? _appLocalizer["Common.WriteProtected"]
            : _appLocalizer.GetErrorStatusText(status, _appLocalizer["Common.CommunicationError"]);
    }

    private void DevicesViewModelOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e?.PropertyName == nameof(DevicesViewModel.SelectedDevices))
            Init();
    }
}
