using System;
using wDevicePortable;
using wDevicePortable.Driver.View;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms;

/// <summary>
/// RMS device D-L
/// </summary>
public class RmsDisplayL : RmsDevice
{
    /// <summary>
    /// The name of the device
    /// </summary>
    public const string DeviceName = "RMS-D-L";


    /// <summary>
    /// Instances are created only from inside this assembly, with the port type and address passed
    /// to the base device.
    /// </summary>
    internal RmsDisplayL(Type portType, string portAddress) : base(portType, portAddress)
    {
    }

    #region properties

    /// <summary>
    /// A display unit that delivers no measurement, adjustment or logging of its own.
    /// </summary>
    public override bool HasMeasurement => false;

    public override bool HasAdjust => false;

    public override bool HasLogging => false;
    #endregion properties
}
