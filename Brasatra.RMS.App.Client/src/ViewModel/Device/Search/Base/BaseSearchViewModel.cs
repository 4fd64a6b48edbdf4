/*
 * Provides the shared base for device search view models: derived classes implement StartSearch
 * for one transport and report each hit through RaiseDeviceFound, which raises the DeviceFound
 * event for listeners. The static helpers turn a Wi-Fi scan result or a Brasatra Live QR code into
 * SoftApSettings for a device's own access point. Each helper maps the two name prefixes to the
 * TC10 firmware variants. ConfigNetwork lets the user confirm a network configuration through a
 * dialog and tells the caller whether to search again. AddDevice and SerialAlreadyAdded work on
 * the device list held by DevicesViewModel.
 */
using MudBlazor;
using Brasatra.RMS.App.Client.Dialog;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Lib.DeviceDriver.Rms;
using Brasatra.RMS.App.Lib.BrasatraLiveQrCode.Model;
using Brasatra.RMS.App.Lib.WifiManager.Model;
using Brasatra.RMS.Utilities.Wifi;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Identify;

namespace Brasatra.RMS.App.Client.ViewModel.Device.Search.Base;

public abstract class BaseSearchViewModel<TSearchParameter> : BaseViewModel where TSearchParameter : class
{
    /// <summary>
    /// Connection data for a device's own access point: the SSID, firmware, serial, the display
    /// name read from RmsDeviceIdentify, and the gateway address and password taken from
    /// RmsLogWifi.
    /// </summary>
    public record SoftApSettings(
        string SSID,
        FirmwareID FirmwareID,
        int DeviceSerial,
        string Name,
        string GatewayIp,
        string Password);

    /// <summary>
    /// SSID and host name prefixes; the device serial follows directly as decimal digits, e.g.
    /// RMS-LOG-W-D-1234 for serial 1234.
    /// </summary>
    protected const string DeviceNameTc10 = "RMS-LOG-W-T10-D-";
    protected const string DeviceNameShortRange = "RMS-LOG-W-D-";

    private readonly IDialogService _dialogService;

    /// <summary>
    /// Raised once per device that a derived class reports through RaiseDeviceFound; handlers
    /// receive the sender and the new view model.
    /// </summary>
    public event EventHandler<DeviceViewModel>? DeviceFound;

    protected BaseSearchViewModel(DevicesViewModel devicesViewModel, DevicesMeasureHistoryViewModel measureHistory, IDialogService dialogService)
    {
        DevicesViewModel = devicesViewModel;
        MeasureHistory = measureHistory;
        _dialogService = dialogService;
    }

    public bool SearchInProgress
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    protected DevicesViewModel DevicesViewModel { get; }
    protected DevicesMeasureHistoryViewModel MeasureHistory { get; }

    /// <summary>
    /// Allow-list of firmware IDs; any value not listed here falls through to false.
    /// </summary>
    public static bool IsFirmwareSupported(FirmwareID firmwareId) => firmwareId switch
    {
        FirmwareID.FALOG => true,
        FirmwareID.RMS_TC10_MR => true,
        FirmwareID.RMS_TC10_SR => true,
        FirmwareID.RMS_FUEL => true,
        FirmwareID.RMS_LINK => true,
        FirmwareID.RMS_2108_32 => true,
        FirmwareID.RMS_SUPPLY => true,
        FirmwareID.RMS_ISOLATED => true,
        FirmwareID.RMS_TEMP => true,
        FirmwareID.RMS_TEMP_BT => true,
        FirmwareID.RMS_2108_BT => true,
        FirmwareID.RMS_VOLT_BT => true,
        FirmwareID.RMS_LOG_BT => true,
        FirmwareID.RMS_2108_BT_32 => true,
        FirmwareID.RMS_COMPACT => true,
        FirmwareID.RMS_WIRELESS => true,
        _ => false
    };

    /// <summary>
    /// Returns settings only for networks in the 2.4 GHz band whose SSID starts with a known
    /// prefix, compared case-insensitively, followed by text that int.TryParse accepts.
    /// FrequencyKhz is multiplied by 1000 as a long to get hertz without int overflow. Example:
    /// RMS-LOG-W-D-1234 gives serial 1234 and RMS_TC10_SR, while RMS-LOG-W-T10-D-x gives null.
    /// </summary>
    public static SoftApSettings? GetSoftApSettingsByWifiScanResult(WifiScanResult wifiScanResult)
    {
        if (WifiFrequencies.Is2G4Frequency(wifiScanResult.FrequencyKhz * 1000L))
        {
            // The two prefixes do not overlap, so an SSID matches at most one of them.
            if (wifiScanResult.SSID.StartsWith(DeviceNameTc10, StringComparison.OrdinalIgnoreCase))
            {
                var serialString = wifiScanResult.SSID[DeviceNameTc10.Length..];
                if (int.TryParse(serialString, out var serial))
                {
                    // Temporary identify object, used only to read its Name for this firmware ID
                    // and serial.
                    var dev = new RmsDeviceIdentify
                    {
                        Identify = new IdentifyData { FirmwareId = FirmwareID.RMS_TC10_MR },
                        Serial = serial
                    };
                    return new SoftApSettings(wifiScanResult.SSID, FirmwareID.RMS_TC10_MR, serial, dev.Name, RmsLogWifi.GatewayIp, RmsLogWifi.WifiPassword);
                }
            }
            else if (wifiScanResult.SSID.StartsWith(DeviceNameShortRange, StringComparison.OrdinalIgnoreCase))
            {
                var serialString = wifiScanResult.SSID[DeviceNameShortRange.Length..];
                if (int.TryParse(serialString, out var serial))
                {
                    var dev = new RmsDeviceIdentify
                    {
                        Identify = new IdentifyData { FirmwareId = FirmwareID.RMS_TC10_SR },
                        Serial = serial
                    };
                    return new SoftApSettings(wifiScanResult.SSID, FirmwareID.RMS_TC10_SR, serial, dev.Name, RmsLogWifi.GatewayIp, RmsLogWifi.WifiPassword);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Maps the QR code's device type to the same firmware IDs as the SSID prefixes and rebuilds
    /// the SSID from prefix plus serial. For example, device RMS-LOG-W-D with serial 512 gives SSID
    /// RMS-LOG-W-D-512 and RMS_TC10_SR. The serial is cast to int. Unlike the SSID check, the match
    /// here is exact and case-sensitive, and any other device type returns null.
    /// </summary>
    public static SoftApSettings? GetSoftApSettingsByBrasatraLiveQrScanResult(QrCodeContent brasatraLiveQrCodeContent)
    {
        switch (brasatraLiveQrCodeContent.Device)
        {
            case "RMS-LOG-W-T10-D":
            {
                var serial = brasatraLiveQrCodeContent.Serial;
                var name = $"{DeviceNameTc10}{serial}";
                var dev = new RmsDeviceIdentify
                {
                    Identify = new IdentifyData { FirmwareId = FirmwareID.RMS_TC10_MR },
                    Serial = (int)serial
                };
                return new SoftApSettings(name, FirmwareID.RMS_TC10_MR, (int)serial, dev.Name, RmsLogWifi.GatewayIp, RmsLogWifi.WifiPassword);
            }
            case "RMS-LOG-W-D":
            {
                var serial = brasatraLiveQrCodeContent.Serial;
                var name = $"{DeviceNameShortRange}{serial}";
                var dev = new RmsDeviceIdentify
                {
                    Identify = new IdentifyData { FirmwareId = FirmwareID.RMS_TC10_SR },
                    Serial = (int)serial
                };
                return new SoftApSettings(name, FirmwareID.RMS_TC10_SR, (int)serial, dev.Name, RmsLogWifi.GatewayIp, RmsLogWifi.WifiPassword);
            }
            default:
                return null;
        }
    }

    /// <summary>
    /// Delegates to the shared DevicesViewModel, so the device lands in the same list that
    /// SerialAlreadyAdded checks.
    /// </summary>
    public async Task AddDevice(DeviceViewModel device)
    {
        await DevicesViewModel.AddDevice(device);
    }

    public abstract Task StartSearch(TSearchParameter? parameter);

    /// <summary>
    /// Returns true only when the user confirmed with Ok, after the configuration from the device's
    /// UDP discovery answer was written; the caller should then search again. Every other outcome
    /// returns false.
    /// </summary>
    public async Task<bool> ConfigNetwork(DeviceViewModel device)
    {
        var searchAgain = false;
        var dialogParameters = new DialogParameters<NetworkConfigUdpDialog>
        {
            { d => d.DeviceSerial, device.Serial },
            { d => d.DeviceName, device.Name },
            { d => d.UdpDiscoveryData, device.UdpDiscoveryAnswer }
        };

        var dialogOptions = new DialogOptions
        {
            BackgroundClass = "blur-background-dialog",
            BackdropClick = false
        };

        // The empty string is the dialog title.
        var dialogReference = await _dialogService.ShowAsync<NetworkConfigUdpDialog>(string.Empty, dialogParameters, dialogOptions);
        // The cast expects the shown dialog instance to be a NetworkConfigUdpDialog; the
        // null-forgiving operator suppresses the null case.
        var dialog = (dialogReference.Dialog as NetworkConfigUdpDialog)!;

        // The dialog reports its buttons through callbacks, so a TaskCompletionSource turns them
        // into an awaitable result.
        var dialogOkOrCancel = new TaskCompletionSource<bool>();
        dialog.OnOkClick = () => dialogOkOrCancel.SetResult(true);
        dialog.OnCancelClick = () => dialogOkOrCancel.SetResult(false);

        // Wait for Ok or Cancel button of dialog
        await Task.WhenAny(dialogOkOrCancel.Task, dialogReference.Result!);

        // IsCompleted must be checked because WhenAny can also finish when the dialog ends another
        // way, which leaves the source unset and is treated like Cancel.
        if (dialogOkOrCancel.Task is { IsCompleted: true, Result: true })
        {
            //write network config only, when dialog got answered by ok and not by cancel
            wDevicePortable.Driver.UdpDiscovery.WriteConfig(device.UdpDiscoveryAnswer!, true);

            // redo search without restart
            searchAgain = true;
        }

        // Reached on every path, so the dialog is closed after Ok, Cancel or any other ending.
        dialogReference.Close();

        return searchAgain;
    }

    /// <summary>
    /// Linear scan of the current device list; returns true if any device already has this serial.
    /// </summary>
    public bool SerialAlreadyAdded(int serial)
    {
        return DevicesViewModel.Devices.Any(d => d.Serial == serial);
    }

    /// <summary>
    /// Null-conditional invoke: with no subscribers the found device is not passed on anywhere.
    /// </summary>
    protected void RaiseDeviceFound(DeviceViewModel device)
    {
        DeviceFound?.Invoke(this, device);
    }
}
