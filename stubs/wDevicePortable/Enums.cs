// Stand-in for the maker's device library wDevicePortable: enumerations named by the app.
namespace wDevicePortable.Driver
{
    /// <summary>Function codes of the frames (see RoModbusProtocoll.cs for the request format).</summary>
    public enum ModbusFunc : byte { READ = 0x41, WRITE = 0x42, DISCOVER = 0x64, CONFIG = 0x65 }
}

namespace wDevicePortable.Driver.Enums
{
    public enum DeviceType : byte
    {
        RMS_L = 1, RMS_L_T, RMS_L_D, RMS_L_T30, RMS_L_ADC, RMS_L_DI, RMS_L_DO, RMS_D_L, RMS_L_Logger, RMS_L_Logger_Multiprobe,
        RMS_Logger_T30, RMS_ADC, RMS_DI, RMS_Display, RMS_GW, RMS_HCD, RMS_PCD, RMS_CCD, RMS_T_Sensor, RMS_Converter,
        RMS_Converter2, TagoRmsBridge, TagoRmsBridgeRf,
    }

    /// <summary>Firmware ids; the numbers the app's factory uses are fixed, 0 is unknown.</summary>
    public enum FirmwareID : ushort
    {
        Log_L = 1, MLOG_T = 2, Cnv_RMS_GW = 3, RMS_HCD_S = 4, LOG = 6, MDIG = 7, MLOG_LGT = 8, MADC = 9, DI_L_R = 10,
        Log_L_DISPLAY = 11, Log_T30_L_DISPLAY = 12, DO_L_R = 15, MLOG_BG = 16, ADC = 17, RMS_HCD_IC_485MODBUS = 18,
        RMS_PCD_S = 21, RMS_CCD_S = 22, Log_T30_L = 23, LOG_T30 = 24, MLOG_BGT = 25, ADC_L_R = 26, Log_L_DISPLAY_DBG = 27,
        CNV_LOG_W_T10_D = 28, RMS_TC10_MR = CNV_LOG_W_T10_D, RMS_TCD_S_001 = 29, LOG_W_D_O234567 = 38, RMS_TC10_SR = LOG_W_D_O234567,
        Bootloader = 100, DL4x, Dstick, Dstick_dual, FALOG, MP5, MP5_dual, MPW10, QTW10_LoRaWAN_D20,
        QTW10_pro, RMSKTW10b, RMSW10_D20, RMSW10_Dbino_D4x, RMSW10_LoRaWan_D20, RMSW10_LoRaWan_P, RMSW10_LoRa_D20,
        RMSW10_LoRa_P, RMSW10_No_Psu, RMSW10_No_Psu_No_Screen, RMSW10_No_psu_extended_firmware, RMSW10_Sigfox_D20,
        RMSW10_Sigfox_Data_Logger, RMSW10b, RMSW10b_Dbino_D4x, RMSW10v2, RMSW10v2_no_rf_pad, RMS_2108_32,
        RMS_2108_BT, RMS_2108_BT_32, RMS_COMPACT, RMS_FUEL, RMS_ISOLATED, RMS_LINK, RMS_LOG_BT, RMS_SUPPLY,
        RMS_TEMP, RMS_TEMP_BT, RMS_VOLT_BT, RMS_WIRELESS,
        // The RF firmware restore takes its file type from id 6 (GetFirmwareFileExtension(6)): a *.bin name must have it.
        RMSW10_v2max = LOG,
        // The converter's id (RmsConverter) is the one RmsDeviceIdentify names RMS-CONVERTER; the search takes it (RMS_LINK).
        EVOLUTION_BSX_CONNECTOR = RMS_LINK, RMS_CONVERTER = RMS_LINK,
        // The Wi-Fi logger's firmware file is a *.bin (GetFirmwareFileExtension(28)), so it can be updated from a local file.
        QTW10_WiFi = CNV_LOG_W_T10_D,
    }

    public enum MeasurePointType
    {
        NoType = 0, None, Temperature, Humidity, DewPoint, Dewpoint, AdsorptionDewPoint, AirPressure, Pressure,
        DifferentialPressure, CO2Val, Current, T50, TempFlex, RHFlex, AlarmFrostHumidity, AlarmFrostTemperature,
        DigitalInAlarmSum, DigitalOutAlarmSum,
    }

    [Flags]
    public enum MeasurePointFlags { OutOfRange = 1, Warmup = 2 }

    /// <summary>Audit-trail codes (EventData entries); names are shown as they are.</summary>
    public enum EventDataType { PowerOn = 1, PropertiesChanged, FirmwareUpdated, Adjusted, LogCleared }
    public enum EventLevel { Info = 1, Warning, Error }
    public enum EventType { PowerOn = 1, PropertiesChanged, FirmwareUpdated, Adjusted, LogCleared }
}
