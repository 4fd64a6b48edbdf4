using System;
using wDevicePortable;
using wDevicePortable.Driver.View;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms;

/// <summary>
/// RMS device DO-L-R
/// </summary>
public class RmsDOLR : RmsDevice
{
    /// <summary>
    /// The name of the device
    /// </summary>
    public const string DeviceName = "RMS-DO-L-R";


    /// <summary>
    /// Instances are created only from inside this assembly, with the port type and address passed
    /// to the base device.
    /// </summary>
    internal RmsDOLR(Type portType, string portAddress) : base(portType, portAddress)
    {
    }

    #region properties

    /// <summary>
    /// Output module: it neither adjusts nor logs, but it accepts switch value actions.
    /// </summary>
    public override bool HasAdjust => false;

    public override bool HasLogging => false;

    public override bool HasSwitchValueAction => true;

    #endregion properties
}
