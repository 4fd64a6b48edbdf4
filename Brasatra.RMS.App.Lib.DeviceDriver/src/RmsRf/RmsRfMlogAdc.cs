/*
 * RF device class the factory creates for firmware id 9, named RMS-MADC. It reports both adjust
 * and logging support.
 */
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using wDevicePortable.Wireless.Driver;

namespace Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;

public class RmsRfMlogAdc : RmsRfDevice
{
    public const string DeviceName = "RMS-MADC";

    public override bool HasAdjust => true;
    public override bool HasLogging => true;

    internal RmsRfMlogAdc(wRfDevice wRfDevice) : base(wRfDevice)
    {
    }
}
