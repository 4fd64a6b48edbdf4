/*
 * One device record from the device info file: ids, version numbers, the firmware file location,
 * document links and sensor data. Its strings and array default to empty. The loader uses FileName
 * both as the download URL and, by its last segment, as the cached file name.
 */
using System.Diagnostics.CodeAnalysis;

namespace Brasatra.RMS.App.Client.Tools.Firmware;

[ExcludeFromCodeCoverage]
public class RmsDeviceInfo
{
    public int FirmwareId { get; set; }
    public int Version { get; set; }
    public string DisplayVersion { get; set; } = string.Empty;
    public string FileName { get; set; } = string.Empty;
    public string OnlineManualUrl { get; set; } = string.Empty;
    public string DataSheetUrl { get; set; } = string.Empty;
    public string QuickSetupGuideUrl { get; set; } = string.Empty;

    public NtcSensorData[] SensorData { get; set; } = Array.Empty<NtcSensorData>();
}
