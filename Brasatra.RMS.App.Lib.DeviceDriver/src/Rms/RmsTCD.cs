/*
 * Defines the TCD-S-001 device, which switches off logging, audit trail, RMS pairing and
 * network-device support and sets Timeout to 5000 while its properties are being written.
 */
using System;
using System.Threading.Tasks;
using wDevicePortable;
using wDevicePortable.Driver.View;
using static wDevicePortable.PortDriver.RoModbusProtocoll;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms;

/// <summary>
/// RMS device TCD-S-001
/// </summary>
public class RmsTCD : RmsDevice
{
    /// <summary>
    /// The name of the device
    /// </summary>
    public const string DeviceName = "RMS-TCD-S-001";


    internal RmsTCD(Type portType, string portAddress) : base(portType, portAddress)
    {
    }

    #region properties

    public override bool HasLogging => false;

    public override bool HasAuditTrail => false;

    public override bool HasRmsPairing => false;

    public override bool IsNetworkDevice => false;

    #endregion properties

    /// <summary>
    /// Sets Timeout to 5000 only for the base write and restores the previous value in the finally
    /// block, so the old value returns even if the write throws or is cancelled. Because Timeout is
    /// instance state, any other operation on the same device that runs during the write also sees
    /// 5000.
    /// </summary>
    public override async Task<Status> WriteProperties(System.Threading.CancellationToken cancellationToken = default)
    {
        var lastTimeout = Timeout;
        Timeout = 5000;
        try
        {
            return await base.WriteProperties(cancellationToken);
        }
        finally
        {
            Timeout = lastTimeout;
        }
    }
}
