/*
 * Lists the reasons a Wi-Fi scan can fail, as returned by ScanWifiNetworks.
 */
namespace Brasatra.RMS.App.Lib.WifiManager.Model;

public enum WifiScanFailedReason
{
    Unknown,
    NotSupported,
    Throttled,
    NoAdapterAvailable,
    WifiDisabled,
}
