/*
 * Root of the device info data as read from the store or the server JSON: a version, help links
 * and a device list.
 */
using System.Diagnostics.CodeAnalysis;

namespace Brasatra.RMS.App.Client.Tools.Firmware;

[ExcludeFromCodeCoverage]
public class DeviceInfoFile
{
    public int FileVersion { get; set; } = 0;

    public HelpPageLinks HelpPageLinks { get; set; } = new HelpPageLinks();

    public List<RmsDeviceInfo> Devices { get; set; } = new List<RmsDeviceInfo>();
}
