using System;
using wDevicePortable;
using wDevicePortable.Driver.View;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms;

/// <summary>
/// RMS device DI-L-R
/// </summary>
public class RmsDILR : RmsDevice
{
    /// <summary>
    /// The name of the device
    /// </summary>
    public const string DeviceName = "RMS-DI-L-R";


    /// <summary>
    /// Instances are created only from inside this assembly, with the port type and address passed
    /// to the base device.
    /// </summary>
    internal RmsDILR(Type portType, string portAddress) : base(portType, portAddress)
    {
    }

    #region properties

    /// <summary>
    /// This device offers no adjustment, so callers must not show or run adjust functions for it.
    /// </summary>
    public override bool HasAdjust => false;

    #endregion properties
}
