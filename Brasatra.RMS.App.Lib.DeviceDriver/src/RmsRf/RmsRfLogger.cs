/*
 * RF device class the factory creates for firmware id 6, named RMS-LOG. It overrides only
 * HasLogging, to true.
 */
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using wDevicePortable.Wireless.Driver;

namespace Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;

public class RmsRfLogger : RmsRfDevice
{
    public const string DeviceName = "RMS-LOG";

    public override bool HasLogging => true;

    internal RmsRfLogger(wRfDevice wRfDevice) : base(wRfDevice)
    {

    }
}
