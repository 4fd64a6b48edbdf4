using System;
using wDevicePortable.Driver.Status;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms;

/// <summary>
/// rms device status mirrors all states in one container
/// </summary>
public class RmsDeviceStatus
{
    /// <summary>
    /// Is connected SSID (only wifi logger)
    /// </summary>
    /// <value>
    /// The connected SSID.
    /// </value>
    public string? ConnectedWifiSsid { get; init; }

    /// <summary>
    /// Is RMS connected on the WLAN of the wifi logger?
    /// </summary>
    /// <value>
    /// True if connected, false if not connected.
    /// </value>
    public bool? RmsOnline { get; init; }

    /// <summary>
    /// Write protected
    /// </summary>
    public bool? WriteProtected { get; init; }

    /// <summary>
    /// Device time deviation to UTC
    /// </summary>
    public TimeSpan? DeviceTimeDeviation { get; init; }

    /// <summary>
    /// Warning limit display for input 1; null when the device did not report it.
    /// </summary>
    public IStatusData_AlarmLimitDisplay? AlarmLimitDisplayInput1Warning { get; init; }

    /// <summary>
    /// Alarm limit display for input 1; null when the device did not report it.
    /// </summary>
    public IStatusData_AlarmLimitDisplay? AlarmLimitDisplayInput1Alarm { get; init; }

    /// <summary>
    /// Warning limit display for input 2; null when the device did not report it.
    /// </summary>
    public IStatusData_AlarmLimitDisplay? AlarmLimitDisplayInput2Warning { get; init; }

    /// <summary>
    /// Alarm limit display for input 2; null when the device did not report it.
    /// </summary>
    public IStatusData_AlarmLimitDisplay? AlarmLimitDisplayInput2Alarm { get; init; }
}
