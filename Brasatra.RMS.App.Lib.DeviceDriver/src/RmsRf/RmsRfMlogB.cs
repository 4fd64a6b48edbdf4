/*
 * RF device class the factory creates for firmware id 16, named RMS-MLOG-B. It reports both adjust
 * and logging support.
 */
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using wDevicePortable.Wireless.Driver;

namespace Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;

public class RmsRfMlogB : RmsRfDevice
{
    public const string DeviceName = "RMS-MLOG-B";

    public override bool HasAdjust => true;
    public override bool HasLogging => true;

    internal RmsRfMlogB(wRfDevice wRfDevice) : base(wRfDevice)
    {
    }
}
