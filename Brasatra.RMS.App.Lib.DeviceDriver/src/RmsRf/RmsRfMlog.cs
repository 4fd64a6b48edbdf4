/*
 * RF device class the factory creates for firmware id 2, named RMS-MLOG-T. It reports both adjust
 * and logging support.
 */
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using wDevicePortable.Wireless.Driver;

namespace Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;

public class RmsRfMlog : RmsRfDevice
{
    public const string DeviceName = "RMS-MLOG-T";

    public override bool HasAdjust => true;
    public override bool HasLogging => true;

    internal RmsRfMlog(wRfDevice wRfDevice) : base(wRfDevice)
    {
    }
}
