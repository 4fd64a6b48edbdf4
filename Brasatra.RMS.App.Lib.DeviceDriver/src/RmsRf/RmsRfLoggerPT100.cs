/*
 * RF device class the factory creates for firmware id 24. Its name constant is RMS-LOG-T30, and it
 * reports both adjust and logging support.
 */
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using wDevicePortable.Wireless.Driver;

namespace Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;

public class RmsRfLoggerPT100 : RmsRfDevice
{
    public const string DeviceName = "RMS-LOG-T30";

    public override bool HasAdjust => true;
    public override bool HasLogging => true;

    internal RmsRfLoggerPT100(wRfDevice wRfDevice) : base(wRfDevice)
    {

    }
}
