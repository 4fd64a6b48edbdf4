/*
 * Defines the RMS-CCD-S device, an RmsDevice on a caller-given port type and address that reports
 * no logging, audit trail, RMS pairing or network capability.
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

public class RmsCCD : RmsDevice
{
    public const string DeviceName = "RMS-CCD-S";

    /// <summary>
    /// Internal, so instances can only be created from within this assembly.
    /// </summary>
    internal RmsCCD(Type portType, string portAddress) : base(portType, portAddress)
    { }

    public override bool HasLogging => false;

    public override bool HasAuditTrail => false;

    public override bool HasRmsPairing => false;

    public override bool IsNetworkDevice => false;
}
