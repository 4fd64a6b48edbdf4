using System;
using wDevicePortable;
using wDevicePortable.Driver.View;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms;

/// <summary>
/// RMS device LOG-L-D
/// </summary>
public class RmsLogLDisplay : RmsDevice
{
    /// <summary>
    /// The name of the device
    /// </summary>
    public const string DeviceName = "RMS-LOG-L-D";

    /// <summary>
    /// Instances are created only from inside this assembly, with the port type and address passed
    /// to the base device.
    /// </summary>
    internal RmsLogLDisplay(Type portType, string portAddress) : base(portType, portAddress)
    {
    }

    #region properties

    /// <summary>
    /// This logger with display offers no adjustment, so adjust functions stay hidden for it.
    /// </summary>
    public override bool HasAdjust => false;

    #endregion properties
}
