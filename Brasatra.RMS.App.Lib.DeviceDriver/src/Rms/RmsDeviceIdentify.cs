/*
 * Holds a device's identification data in one object and derives a display name from it.
 * FirmwareId and PropertyId are read through from the required Identify data, while serial,
 * versions, type and RPC are set once at initialization. Name is recomputed on every read: the
 * firmware ID is matched first, and the numeric device type is used as a fallback, so the name
 * always reflects what Identify and DeviceType currently hold.
 */
using System;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using DeviceTypes = wDevicePortable.Driver.Enums.DeviceType;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms;

/// <summary>
/// rms device identify is a structure that mirrors all the information in one container
/// </summary>
public class RmsDeviceIdentify
{
    /// <summary>
    /// Firmware identify as DriverIdentifier.
    /// </summary>
    public required wDevicePortable.Driver.Identify.IdentifyData Identify { get; init; }

    /// <summary>
    /// Serial Number of device
    /// </summary>
    public required int Serial { get; init; }

    /// <summary>
    /// Firmware ID of device
    /// </summary>
    public int FirmwareId => (int)Identify.FirmwareId;

    /// <summary>
    /// HW Property ID of device
    /// </summary>
    public int PropertyId => Identify.PropertyId;

    /// <summary>
    /// Firmware Version of device
    /// </summary>
    public int? FirmwareVersion { get; init; }

    /// <summary>
    /// Firmware Version of device as string
    /// </summary>
    public string? FirmwareVersionString { get; init; }

    /// <summary>
    /// Device type
    /// </summary>
    public int? DeviceType { get; init; }

    /// <summary>
    /// name of device
    /// </summary>
    public string Name => DeduceDeviceName(this);

    /// <summary>
    /// Version of device
    /// </summary>
    public int? Version { get; init; }

    /// <summary>
    /// RPC attribute of device
    /// </summary>
    public string? RPC { get; init; }

    /// <summary>
    /// MacAddess has a public setter, unlike the other stored properties here, so it can be filled
    /// in after the object has been initialized.
    /// </summary>
    public string? MacAddess { get; set; }

    /// <summary>
    /// Maps the identity to a name string. Where a matching RmsDevice subclass exists, it returns
    /// that subclass's DeviceName constant, and otherwise it returns a literal name.
    /// </summary>
    private static string DeduceDeviceName(RmsDeviceIdentify identify)
    {
        // FirmwareId is narrowed to ushort before the enum cast, so only its low 16 bits take part
        // in the match. When no firmware ID matches, DeviceType decides instead: null is read as
        // 0, and the value is narrowed to byte, so a DeviceType of 0x1234 is matched as 0x34. If
        // neither lookup matches, the result is the literal "Unknown". Several keys resolve to the
        // same name; for example, RMS_Converter and RMS_Converter2 both give
        // RmsConverter.DeviceName.
        return (FirmwareID)((ushort)identify.FirmwareId) switch
        {
            FirmwareID.CNV_LOG_W_T10_D => RmsLogWifi.DeviceName,
            FirmwareID.LOG_W_D_O234567 => RmsLogWifiHcd.DeviceName,
            FirmwareID.RMS_CONVERTER => RmsConverter.DeviceName,
            FirmwareID.RMS_HCD_S => RmsHCD.DeviceName,
            FirmwareID.RMS_HCD_IC_485MODBUS => RmsHcdIc.DeviceName,
            FirmwareID.RMS_TCD_S_001 => RmsTCD.DeviceName,
            FirmwareID.RMS_PCD_S => RmsPCD.DeviceName,
            FirmwareID.RMS_CCD_S => RmsCCD.DeviceName,
            FirmwareID.Cnv_RMS_GW => RmsGW.DeviceName,
            FirmwareID.Log_L => RmsLogL.DeviceName,
            FirmwareID.Log_L_DISPLAY => RmsDisplayL.DeviceName,
            FirmwareID.Log_L_DISPLAY_DBG => RmsLogLDisplay.DeviceName,
            FirmwareID.Log_T30_L => RmsLogT30L.DeviceName,
            FirmwareID.Log_T30_L_DISPLAY => "RMS-D",
            FirmwareID.ADC_L_R => RmsADCLR.DeviceName,
            FirmwareID.DI_L_R => RmsDILR.DeviceName,
            FirmwareID.DO_L_R => RmsDOLR.DeviceName,
            FirmwareID.MLOG_T => "RMS-MLOG-T",
            FirmwareID.MADC => "RMS-MADC",
            FirmwareID.MLOG_BGT => "RMS-MLOG-BT",
            FirmwareID.MLOG_BG => "RMS-MLOG-B",
            FirmwareID.MDIG => "RMS-MDI",
            FirmwareID.MLOG_LGT => "RMS-MLOG-LGT",
            FirmwareID.LOG => "RMS-LOG",
            FirmwareID.ADC => "RMS-ADC",
            FirmwareID.LOG_T30 => "RMS-LOG-T30",
            _ => ((DeviceTypes)(byte)(identify.DeviceType ?? 0)) switch
            {
                DeviceTypes.RMS_Converter => RmsConverter.DeviceName,
                DeviceTypes.RMS_Converter2 => RmsConverter.DeviceName,
                DeviceTypes.RMS_HCD => RmsHCD.DeviceName,
                DeviceTypes.RMS_PCD => RmsPCD.DeviceName,
                DeviceTypes.RMS_CCD => RmsCCD.DeviceName,
                DeviceTypes.RMS_T_Sensor => RmsTCD.DeviceName,
                DeviceTypes.RMS_GW => RmsGW.DeviceName,
                DeviceTypes.RMS_L => RmsLogL.DeviceName,
                DeviceTypes.RMS_L_D => RmsLogLDisplay.DeviceName,
                DeviceTypes.RMS_L_T30 => RmsLogT30L.DeviceName,
                DeviceTypes.RMS_L_ADC => RmsADCLR.DeviceName,
                DeviceTypes.RMS_L_DI => RmsDILR.DeviceName,
                DeviceTypes.RMS_D_L => RmsDisplayL.DeviceName,
                DeviceTypes.RMS_L_DO => RmsDOLR.DeviceName,
                DeviceTypes.RMS_L_T => "RMS-MLOG-T",
                DeviceTypes.RMS_L_Logger => "RMS-LOG",
                DeviceTypes.RMS_L_Logger_Multiprobe => "RMS-LOG-T30",
                DeviceTypes.RMS_DI => "RMS-MDI",
                DeviceTypes.RMS_ADC => "RMS-ADC",
                DeviceTypes.RMS_Logger_T30 => "RMS-LOG-T30",
                DeviceTypes.RMS_Display => "RMS-D",

                _ => "Unknown",
            },
        };
    }
}
