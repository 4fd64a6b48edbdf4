/*
 * Exposes a nullable flag for whether Wi-Fi scanning is currently available.
 */
namespace Brasatra.RMS.App.Lib.WifiManager.Interfaces;

public interface IWifiScanAvailabilityChanged
{
    bool? ScanAvailability { get; }
}
