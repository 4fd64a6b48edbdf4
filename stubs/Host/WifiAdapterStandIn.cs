// Stand-in for the Wi-Fi adapter (012 Platforms/Windows/WifiManager over WinRT): the networks in
// reach come from the setting "Wifi:Networks" ("SSID" or "SSID:frequencyKhz" entries, e.g. the
// simulated loggers' access points); connect and disconnect keep the current SSID.
using Brasatra.RMS.App.Lib.WifiManager.Interfaces;
using Brasatra.RMS.App.Lib.WifiManager.Model;
using OneOf;

namespace Brasatra.RMS.App.StandIn.Host;

public sealed class WifiAdapterStandIn(IConfiguration configuration) : IWifiManager
{
    private string _currentSsid = configuration["Wifi:Current"] ?? string.Empty;

    public bool SupportsWifiScanning => true;
    public bool WifiScanningThrottled => false;

    private IEnumerable<WifiScanResult> Networks =>
        (configuration["Wifi:Networks"] ?? string.Empty)
        .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
        .Select(entry => entry.Split(':'))
        .Select(parts => new WifiScanResult
        {
            SSID = parts[0],
            FrequencyKhz = parts.Length > 1 ? int.Parse(parts[1]) : 2_412_000,
            SignalBars = WifiScanResult.SignalBar.Bar4,
        });

    public Task<bool?> IsWifiEnabled() => Task.FromResult<bool?>(true);

    public Task<string> GetCurrentWifiSsid() => Task.FromResult(_currentSsid);

    public Task<OneOf<ICollection<WifiScanResult>, WifiScanFailedReason>> ScanWifiNetworks() =>
        Task.FromResult<OneOf<ICollection<WifiScanResult>, WifiScanFailedReason>>(Networks
            // one entry per SSID and band, the strongest, as the Windows adapter groups them
            .GroupBy(n => new { Ssid = n.SSID, FrequencyGhz = Math.Round(n.FrequencyKhz / 1000000.0, 0) })
            .Select(g => g.OrderByDescending(n => n.SignalBars).First())
            .ToList());

    public Task<bool> ConnectToWifiNetwork(string ssid, string password, int? frequencyKhz = null)
    {
        var found = Networks.Any(n => n.SSID == ssid && (frequencyKhz == null || n.FrequencyKhz == frequencyKhz));
        if (found)
            _currentSsid = ssid;
        return Task.FromResult(found);
    }

    public Task<bool> DisconnectCurrentNetwork(string? connectToKnownNetworkSsidAfter = null)
    {
        _currentSsid = Networks.Any(n => n.SSID == connectToKnownNetworkSsidAfter) ? connectToKnownNetworkSsidAfter! : string.Empty;
        return Task.FromResult(true);
    }
}
