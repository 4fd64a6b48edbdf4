using System;
using wDevicePortable;
using wDevicePortable.Driver.View;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms;

/// <summary>
/// RMS device LOG-L
/// </summary>
public class RmsLogL : RmsDevice
{
    /// <summary>
    /// The name of the device
    /// </summary>
    public const string DeviceName = "RMS-LOG-L";


    /// <summary>
    /// Instances are created only from inside this assembly, with the port type and address passed
    /// to the base device.
    /// </summary>
    internal RmsLogL(Type portType, string portAddress) : base(portType, portAddress)
    {
    }

    #region properties

    /// <summary>
    /// This logger offers no adjustment, so adjust functions stay hidden for it.
    /// </summary>
    public override bool HasAdjust => false;

    #endregion properties
}
