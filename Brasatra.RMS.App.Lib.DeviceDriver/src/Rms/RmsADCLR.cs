/*
 * Declares the RMS-ADC-L-R device, an RmsDevice on a caller-given port type and address whose only
 * change is reporting no adjust capability.
 */
using Microsoft.Extensions.Logging;
using wDevicePortable;
using wDevicePortable.Driver.Communication;
using wDevicePortable.Driver.Formula;
using wDevicePortable.Driver.Identify;
using wDevicePortable.Driver.Modbus;
using wDevicePortable.Driver.TLVCommand;
using wDevicePortable.PortDriver;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms;

public class RmsADCLR : RmsDevice
{
    public const string DeviceName = "RMS-ADC-L-R";


    internal RmsADCLR(Type portType, string portAddress) : base(portType, portAddress)
    { }

    public override bool HasAdjust => false;
}
