/*
 * Defines the LOG-W-D wifi logger. It overrides the base device's adjust-command settings for
 * reading the adjust-info answer and for writing the probe timeout first, and it builds its own
 * property list.
 */
using System;
using wDevicePortable;
using wDevicePortable.Driver.Properties;
using wDevicePortable.Driver.View;
using wDevicePortable.Driver.WifiConfiguration;
using static wDevicePortable.PortDriver.RoModbusProtocoll.RoModbus;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms;

/// <summary>
/// RMS device LOG-W-HCD
/// </summary>
public class RmsLogWifiHcd : RmsDevice
{
    public const string DeviceName = "RMS-LOG-W-D";

    public const string SsidPrefix = "RMS-LOG-W-D-";

    internal RmsLogWifiHcd(Type portType, string portAddress) : base(portType, portAddress)
    {
    }

    protected override int AdjustCommandsReadAdjustInfoAnswerOffset => 2;

    protected override bool AdjustCommandsPrewriteProbeTimeout => true;

    /// <summary>
    /// Replaces the property list with one PropertiesData_WifiLoggerHCD followed by ten
    /// WifiConnectionData_WifiLogger entries indexed 0 to 9. Clear runs first so that a repeated
    /// call does not append duplicates.
    /// </summary>
    protected override void InitProperties()
    {
        Properties.Clear();
        Properties.Add(new PropertiesData_WifiLoggerHCD());
        for (int i = 0; i < 10; i++)
        {
            Properties.Add(new WifiConnectionData_WifiLogger() { Index = (byte)i });
        }
    }
}
