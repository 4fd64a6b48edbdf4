/*
 * Declares the Wi-Fi operations: reading adapter state and the current SSID, scanning, connecting
 * (optionally on one frequency), and disconnecting.
 */
using Brasatra.RMS.App.Lib.WifiManager.Model;
using OneOf;

namespace Brasatra.RMS.App.Lib.WifiManager.Interfaces;

public interface IWifiManager
{
    bool SupportsWifiScanning { get; }
    bool WifiScanningThrottled { get; }

    Task<bool?> IsWifiEnabled();

    Task<string> GetCurrentWifiSsid();
    /// <summary>
    /// The result holds either the scan results or a WifiScanFailedReason, never both.
    /// </summary>
    Task<OneOf<ICollection<WifiScanResult>, WifiScanFailedReason>> ScanWifiNetworks();
    Task<bool> ConnectToWifiNetwork(
        string ssid,
        string password,
        int? frequencyKhz = null
    );

    Task<bool> DisconnectCurrentNetwork(string? connectToKnownNetworkSsidAfter = null);
}
