/*
 * Searches for devices over the network in up to four ways: UDP discovery at an optional IP
 * address, host name lookup by serial, a Wi-Fi scan for device access points, and direct
 * connection to a device SSID where scanning is unsupported. StartSearch resets the per-search
 * state and runs the SSID path first when it applies. It runs the other paths together only if the
 * SSID path found nothing. Access point results go through WifiDeviceFound, which filters by the
 * requested serial and counts them in _foundCount; UDP and host name hits are raised directly and
 * not counted.
 */
using Microsoft.Extensions.Localization;
using MudBlazor;
using OneOf;
using Brasatra.RMS.App.Client.Dialog;
using Brasatra.RMS.App.Client.Interfaces.Tools.Dialog;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Client.ViewModel.Device.Search.Base;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Brasatra.RMS.App.Lib.DeviceDriver.Rms;
using Brasatra.RMS.App.Lib.Resources;
using Brasatra.RMS.App.Lib.WifiManager.Interfaces;
using Brasatra.RMS.App.Lib.WifiManager.Model;
using Brasatra.RMS.Utilities.Wifi;
using wDeviceWin.PortDrivers;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Identify;

namespace Brasatra.RMS.App.Client.ViewModel.Device.Search;

/// <summary>
/// Optional search inputs: an empty IpAddress enables the Wi-Fi scan, and a Serial filters access
/// point results and enables the host name and SSID searches.
/// </summary>
public class SearchWifiParameter
{
    public string IpAddress { get; set; } = string.Empty;
    public int? Serial { get; set; }
}

public class SearchWifiViewModel : BaseSearchViewModel<SearchWifiParameter>
{
    private readonly IWifiManager _wifiManager;
    private readonly IDialogHelper _dialogHelper;
    private readonly IStringLocalizer<Lib.Resources.App> _appLocalizer;
    private readonly IDeviceDiscovery _deviceDiscovery;
    private readonly IDeviceDriverFactory _deviceDriverFactory;

    /// <summary>
    /// Per-search state reset by StartSearch: the number of accepted access point devices, and the
    /// serial to filter by, or null for no filter.
    /// </summary>
    private int _foundCount;
    private int? _searchSerial;

    public SearchWifiViewModel(DevicesViewModel devicesViewModel, DevicesMeasureHistoryViewModel measureHistory,
        IDialogService dialogService,
        IWifiManager wifiManager, IDialogHelper dialogHelper,
        IStringLocalizer<Lib.Resources.App> appLocalizer,
        IDeviceDiscovery deviceDiscovery, IDeviceDriverFactory deviceDriverFactory) : base(devicesViewModel,
        measureHistory, dialogService)
    {
        _wifiManager = wifiManager;
        _dialogHelper = dialogHelper;
        _appLocalizer = appLocalizer;
        _deviceDiscovery = deviceDiscovery;
        _deviceDriverFactory = deviceDriverFactory;
    }

    /// <summary>
    /// Example: with Serial 1234 on a platform without scanning, SearchSsid tries both SSIDs. If
    /// that finds the device, the count is 1 and the UDP and host name searches are skipped. The
    /// returned count never includes devices found by UDP or host name.
    /// </summary>
    public override async Task<int> StartSearch(SearchWifiParameter? parameter = null)
    {
        _foundCount = 0;
        _searchSerial = null;

        var ipAddress = string.Empty;
        if (parameter != null)
        {
            _searchSerial = parameter.Serial;
            ipAddress = parameter.IpAddress;
        }

        if (!_wifiManager.SupportsWifiScanning && _searchSerial != null)
        {
            //Also start a search with SSID on software layer for platforms without support for wifi scanning
            await SearchSsid();
        }

        if (_foundCount == 0)
        {
            var tasks = new List<Task> { SearchUdp(ipAddress) };

            // An explicit IP address limits the search to UDP and, when a serial is given, the
            // host names.
            if (_wifiManager.SupportsWifiScanning && string.IsNullOrWhiteSpace(ipAddress))
            {
                tasks.Add(SearchWifi());
            }

            if (_searchSerial != null)
            {
                tasks.Add(SearchHostBySerial(_searchSerial.Value));
            }

            // The searches run concurrently, so DeviceFound can fire from any of them in any
            // order.
            await Task.WhenAll(tasks);
        }

        return _foundCount;
    }

    /// <summary>
    /// Every device reported by discovery is raised directly, bypassing the serial filter and the
    /// count.
    /// </summary>
    private async Task SearchUdp(string? parameter = null)
    {
        await _deviceDiscovery.DiscoverRmsDevice(typeof(TCPAsync_AutoClose), parameter,
            (dev, udpDiscoveryAnswer) =>
            {
                RaiseDeviceFound(new DeviceViewModel(dev, MeasureHistory, null, udpDiscoveryAnswer));
            });
    }

    /// <summary>
    /// Tries host names built from both prefixes in turn, e.g. RMS-LOG-W-T10-D-1234 and then
    /// RMS-LOG-W-D-1234 for serial 1234; hits are raised without serial filtering.
    /// </summary>
    private async Task SearchHostBySerial(int serial)
    {
        foreach (var deviceNameStart in new[] { DeviceNameTc10, DeviceNameShortRange })
        {
            var host = $"{deviceNameStart}{serial}";
            await _deviceDiscovery.DiscoverRmsDevice(typeof(TCPAsync_AutoClose), host,
                (dev, udpDiscoveryAnswer) => { RaiseDeviceFound(new DeviceViewModel(dev, MeasureHistory, null, udpDiscoveryAnswer)); });
        }
    }

    /// <summary>
    /// Called only with a serial set. For each prefix it joins the device's access point with the
    /// shared password and skips the prefix if that fails. Otherwise it looks for the device at the
    /// gateway address and then disconnects, whether or not a device answered.
    /// </summary>
    private async Task SearchSsid()
    {
        foreach (var deviceNameStart in new[] { DeviceNameTc10, DeviceNameShortRange })
        {
            var ssid = $"{deviceNameStart}{_searchSerial}";

            if (!await _wifiManager.ConnectToWifiNetwork(ssid, RmsLogWifi.WifiPassword))
            {
                continue;
            }

            // A synthetic scan result lets the shared parser derive the settings; 2402000 kHz lies
            // in the 2.4 GHz band that the parser requires, so its result is expected to be
            // non-null.
            var wifiScanResult = new WifiScanResult
            {
                SSID = ssid,
                FrequencyKhz = 2402000
            };

            var softApDeviceSettings = GetSoftApSettingsByWifiScanResult(wifiScanResult)!;

            IRmsDevice? dev = null;
            // Up to three attempts with a 2 second pause between them; the i == 2 check ends the
            // loop after the third try without a trailing pause, so at most 4 seconds are spent
            // waiting.
            for (var i = 0; i < 3; i++)
            {
                dev = await _deviceDiscovery.DiscoverySingleRmsDevice(typeof(TCPAsync_AutoClose),
                    softApDeviceSettings.GatewayIp);
                if (dev != null || i == 2)
                {
                    break;
                }

                await Task.Delay(2000);
            }

            if (dev != null)
            {
                // The identify data is built from the SSID values and restored onto the driver.
                var identify = GetIdentify(softApDeviceSettings);
                dev.RestoreIdentify(identify);

                var deviceViewModel = new DeviceViewModel(dev, MeasureHistory, new DeviceViewModel.SoftApSettings(softApDeviceSettings.SSID, softApDeviceSettings.Password), null);
                WifiDeviceFound(deviceViewModel);
            }

            await _wifiManager.DisconnectCurrentNetwork();
        }
    }

    /// <summary>
    /// ScanWifiNetworks yields either scan results or a failure reason; Match picks the branch, and
    /// both branches return a Task so the outer await also covers the failure dialog.
    /// </summary>
    private async Task SearchWifi()
    {
        await (await _wifiManager.ScanWifiNetworks())
            .Match(
                wifis =>
                {
                    foreach (var wifi in wifis)
                    {
                        var softApSettings = GetSoftApSettingsByWifiScanResult(wifi);
                        if (softApSettings == null)
                        {
                            continue;
                        }

                        // No discovery runs here: each matching access point in the scan list is
                        // reported with a driver created for its gateway address.
                        var dev = _deviceDriverFactory.CreateRmsDevice(typeof(TCPAsync_AutoClose),
                            softApSettings.GatewayIp, (int)softApSettings.FirmwareID, 1)!;

                        var identify = GetIdentify(softApSettings);
                        dev.RestoreIdentify(identify);

                        var deviceViewModel = new DeviceViewModel(dev, MeasureHistory, new DeviceViewModel.SoftApSettings(softApSettings.SSID, softApSettings.Password), null);
                        WifiDeviceFound(deviceViewModel);
                    }

                    return Task.CompletedTask;
                },
                async wifiScanFailedReason =>
                {
                    // The reason goes into both the title and the resource key, e.g. reason X
                    // reads WifiScanFailed.ReasonX. The user can suppress later dialogs through
                    // the AutoConfirmDialogWifiScanFailed setting.
                    await _dialogHelper.ShowTextDialogWithHideOption(new TextDialogWithHideOption.TextDialogWithHideOptions
                    {
                        Title = _appLocalizer["WifiScanFailed.ScanFailed", wifiScanFailedReason],
                        Text = _appLocalizer[$"WifiScanFailed.Reason{wifiScanFailedReason}"],
                        ButtonYesText = _appLocalizer["Common.Ok"],
                        ShowDoNotDisplayAnymore = true,
                        DoNotDisplayAnymoreGet = settings => settings.AutoConfirmDialogWifiScanFailed,
                        DoNotDisplayAnymoreSet = settings => settings.AutoConfirmDialogWifiScanFailed = true
                    });
                });
    }

    /// <summary>
    /// Firmware ID and serial come from the access point settings; the other identify fields are
    /// set to the fixed value 1.
    /// </summary>
    private static RmsDeviceIdentify GetIdentify(SoftApSettings softApDeviceSettings)
    {
        return new RmsDeviceIdentify
        {
            Identify = new IdentifyData
            {
                FirmwareId = softApDeviceSettings.FirmwareID,
                FactoryId = 1,
                PropertyId = 1,
                StatusId = 1,
                IdentifyFormat = 1
            },
            Serial = softApDeviceSettings.DeviceSerial
        };
    }

    /// <summary>
    /// With a serial filter set, devices with another serial are dropped without counting, e.g. a
    /// search for 1234 ignores an access point for 99. Without a filter every device is counted.
    /// </summary>
    private void WifiDeviceFound(DeviceViewModel device)
    {
        if (_searchSerial != null && device.Serial != _searchSerial)
        {
            return;
        }

        _foundCount++;
        RaiseDeviceFound(device);
    }
}
