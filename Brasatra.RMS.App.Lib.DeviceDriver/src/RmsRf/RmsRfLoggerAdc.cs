/*
 * RF device class the factory creates for firmware id 17, named RMS-ADC. It reports both adjust
 * and logging support.
 */
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using wDevicePortable.Wireless.Driver;

namespace Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;

public class RmsRfLoggerAdc : RmsRfDevice
{
    public const string DeviceName = "RMS-ADC";

    public override bool HasAdjust => true;
    public override bool HasLogging => true;

    internal RmsRfLoggerAdc(wRfDevice wRfDevice) : base(wRfDevice)
    {

    }
}
