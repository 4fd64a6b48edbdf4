/*
 * Maps a firmware id to the concrete device wrapper class that drives it. Wired models are built
 * from the given port type and address. RF models instead get a fresh wRfDevice created with 0u,
 * so the port arguments play no part for them.
 */
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Brasatra.RMS.App.Lib.DeviceDriver.Rms;
using Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;
using wDevicePortable.Wireless.Driver;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Factory;

internal class DeviceDriverFactory : IDeviceDriverFactory
{
    /// <summary>
    /// A null or unlisted firmwareId falls through to the default arm. For example, firmwareId 6
    /// yields RmsRfLogger, 4 yields RmsHCD, and null with portType typeof(wRfDevice) yields a plain
    /// RmsRfDevice.
    /// </summary>
    public IRmsDevice CreateRmsDevice(Type? portType, string? portAddress, int? firmwareId = null, int propertyId = 1)
    {
        // In the default arm, only a portType of exactly typeof(wRfDevice) produces an RF device.
        // Any other port type, including null, produces a generic RmsDevice on the given port and
        // address.
        return firmwareId switch
        {
            28 => new RmsLogWifi(portType, portAddress),
            38 => new RmsLogWifiHcd(portType, portAddress),
            4 => new RmsHCD(portType, portAddress),
            18 => new RmsHcdIc(portType, portAddress),
            29 => new RmsTCD(portType, portAddress),
            21 => new RmsPCD(portType, portAddress),
            22 => new RmsCCD(portType, portAddress),
            3 => new RmsGW(portType, portAddress),
            1 => new RmsLogL(portType, portAddress),
            11 => new RmsDisplayL(portType, portAddress),
            27 => new RmsLogLDisplay(portType, portAddress),
            23 => new RmsLogT30L(portType, portAddress),
            26 => new RmsADCLR(portType, portAddress),
            10 => new RmsDILR(portType, portAddress),
            15 => new RmsDOLR(portType, portAddress),
            12 => new RmsRfDisplay(new wRfDevice(0u)),
            6 => new RmsRfLogger(new wRfDevice(0u)),
            17 => new RmsRfLoggerAdc(new wRfDevice(0u)),
            24 => new RmsRfLoggerPT100(new wRfDevice(0u)),
            2 => new RmsRfMlog(new wRfDevice(0u)),
            9 => new RmsRfMlogAdc(new wRfDevice(0u)),
            25 => new RmsRfMlogBt(new wRfDevice(0u)),
            16 => new RmsRfMlogB(new wRfDevice(0u)),
            7 => new RmsRfMlogDi(new wRfDevice(0u)),
            8 => new RmsRfMlogLgt(new wRfDevice(0u)),
            _ => portType == typeof(wRfDevice) ? new RmsRfDevice(new wRfDevice(0u)) : new RmsDevice(portType, portAddress)
        };
    }
}
