using System;
using wDevicePortable;
using wDevicePortable.Driver.View;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms;

/// <summary>
/// RMS device LOG-T30-L
/// </summary>
public class RmsLogT30L : RmsDevice
{
    /// <summary>
    /// The name of the device
    /// </summary>
    public const string DeviceName = "RMS-LOG-T30-L";


    /// <summary>
    /// This model keeps every capability the base device defines; it only supplies its name.
    /// </summary>
    internal RmsLogT30L(Type portType, string portAddress) : base(portType, portAddress)
    {
    }
}
