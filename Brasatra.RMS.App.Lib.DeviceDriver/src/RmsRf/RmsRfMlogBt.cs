/*
 * RF device class the factory creates for firmware id 25, named RMS-MLOG-BT. It reports both
 * adjust and logging support.
 */
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using wDevicePortable.Wireless.Driver;

namespace Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;

public class RmsRfMlogBt : RmsRfDevice
{
    public const string DeviceName = "RMS-MLOG-BT";

    public override bool HasAdjust => true;
    public override bool HasLogging => true;

    internal RmsRfMlogBt(wRfDevice wRfDevice) : base(wRfDevice)
    {
    }
}
