/*
 * Exposes received Wi-Fi scan results as a task yielding a collection.
 */
using Brasatra.RMS.App.Lib.WifiManager.Model;

namespace Brasatra.RMS.App.Lib.WifiManager.Interfaces;

public interface IWifiScanResultsAvailable
{
    Task<ICollection<WifiScanResult>> ScanResultsReceived { get; }
}
