/*
 * Describes the HCD-S device as an RmsDevice that switches off logging, audit trail, RMS pairing
 * and network-device support and otherwise keeps the base behavior.
 */
using System;
using wDevicePortable;
using wDevicePortable.Driver.View;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms;

/// <summary>
/// RMS device HCD-S
/// </summary>
public class RmsHCD : RmsDevice
{
    /// <summary>
    /// The name of the device
    /// </summary>
    public const string DeviceName = "RMS-HCD-S";


    /// <summary>
    /// Internal, so instances can only be created from within this assembly.
    /// </summary>
    internal RmsHCD(Type portType, string portAddress) : base(portType, portAddress)
    {
    }

    #region properties

    public override bool HasLogging => false;

    public override bool HasAuditTrail => false;

    public override bool HasRmsPairing => false;

    public override bool IsNetworkDevice => false;

    #endregion properties
}
