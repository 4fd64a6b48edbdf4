// Stand-in for the maker's device library wDevicePortable: which data classes each device model has.
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Event;
using wDevicePortable.Driver.Event2;
using wDevicePortable.Driver.Factory;
using wDevicePortable.Driver.FirmwareUpdate;
using wDevicePortable.Driver.Identify;
using wDevicePortable.Driver.Log;
using wDevicePortable.Driver.Properties;
using wDevicePortable.Driver.RfUnpair;
using wDevicePortable.Driver.Status;
using wDevicePortable.Driver.Test;
using wDevicePortable.Driver.DeleteLogData;
using wDevicePortable.Driver.SensorData;
using wDevicePortable.Driver.WifiConfiguration;

namespace wDevicePortable.Driver
{
    /// <summary>Maps an identified firmware id to the device's own data classes (CreateSpecific).</summary>
    public static class DeviceModels
    {
        private static readonly Type[] Lan = [typeof(StatusData_Lan), typeof(FactoryData_Lan), typeof(FirmwareUpdateData), typeof(TestDataReset), typeof(TestDataReset_LanDevices), typeof(EventData)];
        private static readonly Type[] LanLog = [.. Lan, typeof(LogData), typeof(DeleteLogDataData)];
        private static readonly Type[] Wifi = [typeof(StatusData_WifiLogger), typeof(FactoryData_Lan), typeof(FirmwareUpdateData), typeof(TestDataReset), typeof(TestDataReset_LanDevices), typeof(EventData2), typeof(LogData), typeof(TestDataClearDataLog), typeof(WifiConnectionData_WifiLogger)];
        private static readonly Type[] Probe = [typeof(StatusData), typeof(FactoryData), typeof(FirmwareUpdateData), typeof(TestDataReset)];
        private static readonly Type[] Rf = [typeof(StatusData_Rf), typeof(FactoryData_Rf), typeof(FirmwareUpdateData_Rf_Init), typeof(TestDataReset), typeof(RfUnpairData), typeof(LogData)];

        private static readonly Dictionary<FirmwareID, Type[]> Models = new()
        {
            [FirmwareID.CNV_LOG_W_T10_D] = [typeof(PropertiesData_WifiLogger), typeof(NtcCurveSensorData), .. Wifi],
            [FirmwareID.LOG_W_D_O234567] = [typeof(PropertiesData_WifiLoggerHCD), .. Wifi],
            [FirmwareID.RMS_HCD_S] = [typeof(PropertiesData_Probe), .. Probe],
            [FirmwareID.RMS_HCD_IC_485MODBUS] = [typeof(PropertiesData_HCD_IC), .. Probe],
            [FirmwareID.RMS_TCD_S_001] = [typeof(PropertiesData_TCD), .. Probe],
            [FirmwareID.RMS_PCD_S] = [typeof(PropertiesData_Clip_DiffPress), .. Probe],
            [FirmwareID.RMS_CCD_S] = [typeof(PropertiesData_Clip_CO2), .. Probe],
            [FirmwareID.Cnv_RMS_GW] = [typeof(PropertiesData_GateWay), .. Lan],
            [FirmwareID.Log_L] = [typeof(PropertiesData_LanLogger), .. LanLog],
            [FirmwareID.Log_L_DISPLAY] = [typeof(PropertiesData_LanDisplay), .. Lan],
            [FirmwareID.Log_L_DISPLAY_DBG] = [typeof(PropertiesData_LanLoggerD), .. LanLog],
            [FirmwareID.Log_T30_L] = [typeof(PropertiesData_LanLoggerPT100), .. LanLog],
            [FirmwareID.ADC_L_R] = [typeof(PropertiesData_LanLoggerAdc), .. LanLog],
            [FirmwareID.DI_L_R] = [typeof(PropertiesData_LanLoggerDi), .. LanLog],
            [FirmwareID.DO_L_R] = [typeof(PropertiesData_LanDo), typeof(TestDataSwitchValue), .. Lan],
            [FirmwareID.Log_T30_L_DISPLAY] = [typeof(PropertiesData2_RfDisplay), .. Rf],
            [FirmwareID.LOG] = [typeof(PropertiesData2_RfLogger), .. Rf],
            [FirmwareID.ADC] = [typeof(PropertiesData2_RfLoggerAdc), .. Rf],
            [FirmwareID.LOG_T30] = [typeof(PropertiesData2_RfLoggerPT100), .. Rf],
            [FirmwareID.MLOG_T] = [typeof(PropertiesData2_RfMiniLogger), .. Rf],
            [FirmwareID.MADC] = [typeof(PropertiesData2_RfMiniLoggerAdc), .. Rf],
            [FirmwareID.MLOG_BGT] = [typeof(PropertiesData_RfMiniLoggerBoschBT), .. Rf],
            [FirmwareID.MLOG_BG] = [typeof(PropertiesData2_RfMiniLoggerBoschHT), .. Rf],
            [FirmwareID.MDIG] = [typeof(PropertiesData2_RfMiniLoggerDi), .. Rf],
            [FirmwareID.MLOG_LGT] = [typeof(PropertiesData2_RfMiniLoggerLight), .. Rf],
        };

        /// <summary>Property blocks of the second property version (IdentifyData.PropertyId 2 and up).</summary>
        private static readonly Dictionary<Type, Type> Version2 = new()
        {
            [typeof(PropertiesData_LanLogger)] = typeof(PropertiesData_LanLogger_V2),
            [typeof(PropertiesData_Clip_DiffPress)] = typeof(PropertiesData_Clip_DiffPress_V2),
            [typeof(PropertiesData2_RfMiniLogger)] = typeof(PropertiesData2_V2_RfMiniLogger),
            [typeof(PropertiesData2_RfMiniLoggerAdc)] = typeof(PropertiesData2_V2_RfMiniLoggerAdc),
            [typeof(PropertiesData2_RfMiniLoggerDi)] = typeof(PropertiesData2_V2_RfMiniLoggerDi),
        };

        /// <summary>An unknown device only has the generic blocks.</summary>
        private static readonly Type[] Generic = [typeof(StatusData), typeof(FactoryData), typeof(PropertiesData)];

        /// <summary>The data classes the identified device has.</summary>
        public static IEnumerable<Type> SupportedTypes(IdentifyData identify) =>
            (Models.TryGetValue(identify?.FirmwareId ?? default, out var types) ? types : Generic)
            .Select(t => identify?.PropertyId >= 2 && Version2.TryGetValue(t, out var v2) ? v2 : t);

        /// <summary>A new instance of the device's class for T, or null when the device has none.</summary>
        public static T Create<T>(IdentifyData identify) where T : class =>
            SupportedTypes(identify).FirstOrDefault(typeof(T).IsAssignableFrom) is { } type ? (T)Activator.CreateInstance(type) : null;
    }
}
