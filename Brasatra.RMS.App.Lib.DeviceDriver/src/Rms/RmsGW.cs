using System;
using wDevicePortable;
using wDevicePortable.Driver.View;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms;

/// <summary>
/// RMS device GW
/// </summary>
public class RmsGW : RmsDevice
{
    /// <summary>
    /// The name of the device
    /// </summary>
    public const string DeviceName = "RMS-GW";


    /// <summary>
    /// Instances are created only from inside this assembly, with the port type and address passed
    /// to the base device.
    /// </summary>
    internal RmsGW(Type portType, string portAddress) : base(portType, portAddress)
    {
    }

    #region properties

    /// <summary>
    /// A gateway that offers no measurement, adjustment or logging itself.
    /// </summary>
    public override bool HasMeasurement => false;

    public override bool HasAdjust => false;

    public override bool HasLogging => false;
    #endregion properties
}
