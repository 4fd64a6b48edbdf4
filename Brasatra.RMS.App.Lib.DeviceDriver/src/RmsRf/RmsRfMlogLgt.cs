/*
 * RF device class the factory creates for firmware id 8, named RMS-MLOG-LGT. It reports both
 * adjust and logging support.
 */
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using wDevicePortable.Wireless.Driver;

namespace Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;

public class RmsRfMlogLgt : RmsRfDevice
{
    public const string DeviceName = "RMS-MLOG-LGT";

    public override bool HasAdjust => true;
    public override bool HasLogging => true;

    internal RmsRfMlogLgt(wRfDevice wRfDevice) : base(wRfDevice)
    {
    }
}
