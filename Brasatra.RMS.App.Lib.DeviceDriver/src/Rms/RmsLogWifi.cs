using System;
using wDevicePortable;
using wDevicePortable.Driver.Properties;
using wDevicePortable.Driver.View;
using wDevicePortable.Driver.WifiConfiguration;
using static wDevicePortable.PortDriver.RoModbusProtocoll.RoModbus;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms;

/// <summary>
/// RMS device LOG-W-T10-D
/// </summary>
public class RmsLogWifi : RmsDevice
{
    /// <summary>
    /// The common name of the wifi logger
    /// </summary>
    public const string CommonNamePrefix = "RMS-LOG-W";

    /// <summary>
    /// The name of the device
    /// </summary>
    public const string DeviceName = "RMS-LOG-W-T10-D";

    /// <summary>
    /// The SSID prefix of the internal wifi hotspot of the device followed by the serial number
    /// </summary>
    public const string SsidPrefix = "RMS-LOG-W-T10-D-";

    /// <summary>
    /// Instances are created only from inside this assembly, with the port type and address passed
    /// to the base device.
    /// </summary>
    internal RmsLogWifi(Type portType, string portAddress) : base(portType, portAddress)
    {
    }


    /// <summary>
    /// Replaces the base property set with the wifi logger properties followed by ten wifi
    /// connection slots.
    /// </summary>
    protected override void InitProperties()
    {
        // Clearing first keeps the list free of base entries and of duplicates if this runs again.
        Properties.Clear();
        Properties.Add(new PropertiesData_WifiLogger());
        for (int i = 0; i < 10; i++)
        {
            // Slots are indexed 0 to 9; the index is what tells the connection entries apart.
            Properties.Add(new WifiConnectionData_WifiLogger() { Index = (byte)i });
        }
    }

    /// <summary>
    /// The IP of the gateway of the internal wifi hotspot (RMS_SOFTAP_GATEWAY=127.0.0.1 points it at this machine)
    /// </summary>
    public static string GatewayIp => Environment.GetEnvironmentVariable("RMS_SOFTAP_GATEWAY") ?? @"10.0.0.1";

    /// <summary>
    /// The password of the internal wifi hotspot
    /// </summary>
    public static string WifiPassword => @"1234567890";
}
