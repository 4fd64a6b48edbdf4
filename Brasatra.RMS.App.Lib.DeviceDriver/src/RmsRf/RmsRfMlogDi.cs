/*
 * RF device class the factory creates for firmware id 7, named RMS-MDI. It overrides only
 * HasLogging, to true.
 */
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using wDevicePortable.Wireless.Driver;

namespace Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;

public class RmsRfMlogDi : RmsRfDevice
{
    public const string DeviceName = "RMS-MDI";

    public override bool HasLogging => true;

    internal RmsRfMlogDi(wRfDevice wRfDevice) : base(wRfDevice)
    {
    }
}
