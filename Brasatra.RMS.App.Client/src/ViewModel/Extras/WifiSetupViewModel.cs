/*
 * Manages stored Wi-Fi credentials and connecting to a network. StoredWifis is read from the
 * configuration store as a WifiConfiguration and written back whole after each delete or save.
 * WifiName and WifiPassword act as the edit form: choosing a stored entry or a scanned SSID fills
 * them, and delete, save and connect all use their current values. A scan fills AvailableWifis
 * with filtered SSIDs, and connection results appear in StatusMessage and StatusSeverity.
 */
using System.Linq;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Client.ViewModel.Connection;
using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;
using Brasatra.RMS.App.Lib.Resources;
using Brasatra.RMS.App.Lib.WifiManager.Interfaces;
using Brasatra.RMS.App.Lib.WifiManager.Model;
using Brasatra.RMS.Utilities.Wifi;

namespace Brasatra.RMS.App.Client.ViewModel.Extras;

public class WifiSetupViewModel : BaseViewModel
{
    private readonly IConfigurationStore _configurationStore;

    private readonly IWifiManager _wifiManager;
    private readonly IStringLocalizer<Lib.Resources.App> _localizer;

    public IList<WifiChannel> StoredWifis { get; private set; } = new List<WifiChannel>();

    public IList<string> AvailableWifis { get; } = new List<string>();

    public string WifiName { get; set; } = string.Empty;

    public string WifiPassword { get; set; } = string.Empty;

    public WifiSetupViewModel(IConfigurationStore configurationStore, IWifiManager wifiManager, IStringLocalizer<Lib.Resources.App> localizer)
    {
        _configurationStore = configurationStore;
        _wifiManager = wifiManager;
        _localizer = localizer;
    }

    public bool WiFiScanning { get; set; }

    public bool WiFiScanningSupported => _wifiManager.SupportsWifiScanning;

    public Severity StatusSeverity { get; set; }

    public string StatusMessage
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public async Task LoadConfiguration()
    {
        try
        {
            var configuration = await _configurationStore.ReadConfigurationObject<WifiConfiguration>();

            // A null configuration leaves the current list unchanged, while a failed read resets
            // it to empty.
            if (configuration != null)
            {
                StoredWifis = configuration.Channels;
            }
        }
        catch (Exception)
        {
            StoredWifis = new List<WifiChannel>();
        }
    }

    public async Task DeleteWifi()
    {
        if (!string.IsNullOrEmpty(WifiName))
        {
            // Entries are matched by exact, case-sensitive name.
            var item = StoredWifis.FirstOrDefault(x => x.Name == WifiName);

            if (item != null)
            {
                StoredWifis.Remove(item);
                await SaveWifiConfigurationToStore();

                WifiName = string.Empty;
                WifiPassword = string.Empty;
            }
        }
    }

    public async Task SaveWifiConfiguration()
    {
        // Both fields must be non-empty. An entry with the same name gets its password
        // overwritten; otherwise a new entry is added.
        if (!string.IsNullOrEmpty(WifiName) && !string.IsNullOrEmpty(WifiPassword))
        {
            var item = StoredWifis.FirstOrDefault(x => x.Name == WifiName);

            if (item != null)
            {
                item.Password = WifiPassword;
            }
            else
            {
                StoredWifis.Add(new WifiChannel()
                {
                    Name = WifiName,
                    Password = WifiPassword,
                });
            }
            await SaveWifiConfigurationToStore();
        }
    }

    public async Task WifiSearchExpanded(bool status)
    {
        // Only expanding starts a scan; collapsing does nothing.
        if (status)
        {
            await ScanWifis();
        }
    }

    public async Task ScanWifis()
    {
        try
        {
            WiFiScanning = true;
            // The list is cleared before scanning, so a failed scan or a thrown exception leaves
            // it empty.
            AvailableWifis.Clear();

            var result = await _wifiManager.ScanWifiNetworks();

            result.Switch(wifis =>
                {
                    // FrequencyKhz is multiplied by 1000L into a long in Hz, since for example
                    // 2,412,000 gives 2,412,000,000, which is above the int maximum. For duplicate
                    // SSIDs only the first entry is kept, and names are sorted.
                    List<WifiScanResult> filteredWifis = [];

                    // Filter wifi scan results if only of 2.4 GHz and no log devices
                    filteredWifis.AddRange(wifis.Where(w => WifiFrequencies.Is2G4Frequency(w.FrequencyKhz * 1000L) && !w.SSID.StartsWith("RMS-LOG-W")).DistinctBy(w => w.SSID).OrderBy(w => w.SSID));

                    wifis = filteredWifis;

                    foreach (var wifi in wifis)
                    {
                        AvailableWifis.Add(wifi.SSID);
                    }
                },
                _ =>
                {
                });
        }
        catch
        {
        }

        // Reached after success, failure or any exception, because the catch swallows everything.
        WiFiScanning = false;
    }

    public void SelectedStoredWifiChanged(WifiChannel value)
    {
        ClearStatus();

        // A null selection only clears the status and keeps the form values.
        if (value != null)
        {
            WifiName = value.Name;
            WifiPassword = value.Password;
        }
    }

    public void SelectedWifiChanged(string channel)
    {
        ClearStatus();

        WifiName = channel;
        // A scanned network has no known password, so the field is emptied for the user to fill
        // in.
        WifiPassword = string.Empty;
    }

    public async Task ConnectWifi()
    {
        if (!string.IsNullOrEmpty(WifiName) && !string.IsNullOrEmpty(WifiPassword))
        {
            // A connecting status is shown before the attempt and then replaced by success or
            // error, based on the manager's boolean result.
            ShowStatus(Severity.Info, _localizer["WifiSetup.WifiConnecting"]);

            if (await _wifiManager.ConnectToWifiNetwork(WifiName, WifiPassword))
            {
                ShowStatus(Severity.Success, _localizer["WifiSetup.WifiConnectionSuccess"]);
            }
            else
            {
                ShowStatus(Severity.Error, _localizer["WifiSetup.WifiConnectionError"]);
            }
        }
    }

    private async Task SaveWifiConfigurationToStore()
    {
        // The StoredWifis list itself is written, so any changes already made to it are what gets
        // saved.
        var config = new WifiConfiguration()
        {
            Channels = StoredWifis,
        };

        await _configurationStore.WriteConfigurationObject(config);
    }

    private void ShowStatus(Severity severity, string message)
    {
        StatusMessage = message;
        StatusSeverity = severity;
    }

    private void ClearStatus()
    {
        StatusMessage = string.Empty;
    }
}
