/*
 * A named array of NtcCurveSensorDataEntry values for a device record. Both properties default to
 * empty, not null.
 */
using System.Diagnostics.CodeAnalysis;
using wDevicePortable.Driver.SensorData;

namespace Brasatra.RMS.App.Client.Tools.Firmware;

[ExcludeFromCodeCoverage]
public class NtcSensorData
{
    public string Name { get; set; } = string.Empty;

    public NtcCurveSensorDataEntry[] Entries { get; set; } = Array.Empty<NtcCurveSensorDataEntry>();
}
