/*
 * RF device class the factory creates for firmware id 12, named RMS-D, adding nothing to
 * RmsRfDevice.
 */
using wDevicePortable.Wireless.Driver;

namespace Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;

public class RmsRfDisplay : RmsRfDevice
{
    public const string DeviceName = "RMS-D";

    internal RmsRfDisplay(wRfDevice wRfDevice) : base(wRfDevice)
    {
    }
}
