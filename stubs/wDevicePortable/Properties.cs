// Stand-in for the maker's device library wDevicePortable: the device property blocks the property editor shows.
// Every class declares its own properties (the editor maps them by PropertyInfo). LogInterval is in seconds.
using wDevicePortable.Driver.Enums;
using wDevicePortable.Model;

namespace wDevicePortable.Driver.Properties
{
    /// <summary>Base of the property blocks; CreateSpecific gives the device's own block.</summary>
    public class PropertiesData { }

    public class PropertiesData2_RfDisplay : PropertiesData
    {
        public byte AuditTrailLevel { get; set; }
        public byte DisplayContrast { get; set; }
        public FirmwareID FirmwareId { get; set; }
        public uint Flags { get; set; }
        public byte LEDBlinkMode { get; set; }
        public ushort PropertyId { get; set; }
    }
    public class PropertiesData2_RfLogger : PropertiesData
    {
        public byte AuditTrailLevel { get; set; }
        public ushort BatteryCapacity { get; set; }
        public FirmwareID FirmwareId { get; set; }
        public uint FirmwareVersion { get; set; }
        public byte LEDBlinkMode { get; set; }
        public uint PCBNumber { get; set; }
        public uint PCBVersion { get; set; }
        public ushort PropertyId { get; set; }
        public DateTime RPCDate { get; set; }
        public uint RPCId { get; set; }
    }
    public class PropertiesData2_RfLoggerAdc : PropertiesData
    {
        public byte AuditTrailLevel { get; set; }
        public ushort BatteryCapacity { get; set; }
        public FirmwareID FirmwareId { get; set; }
        public uint FirmwareVersion { get; set; }
        public float Input1ScaleHigh { get; set; }
        public float Input1ScaleLow { get; set; }
        public byte Input1Type { get; set; }
        public float Input2ScaleHigh { get; set; }
        public float Input2ScaleLow { get; set; }
        public byte Input2Type { get; set; }
        public byte LEDBlinkMode { get; set; }
        public uint PCBNumber { get; set; }
        public uint PCBVersion { get; set; }
        public ushort PropertyId { get; set; }
        public DateTime RPCDate { get; set; }
        public uint RPCId { get; set; }
    }
    public class PropertiesData2_RfLoggerPT100 : PropertiesData
    {
        public byte AuditTrailLevel { get; set; }
        public ushort BatteryCapacity { get; set; }
        public FirmwareID FirmwareId { get; set; }
        public uint FirmwareVersion { get; set; }
        public byte LEDBlinkMode { get; set; }
        public uint PCBNumber { get; set; }
        public uint PCBVersion { get; set; }
        public ushort PropertyId { get; set; }
        public DateTime RPCDate { get; set; }
        public uint RPCId { get; set; }
        public float Rtd1CoefficientA { get; set; }
        public float Rtd1CoefficientB { get; set; }
        public float Rtd1CoefficientC { get; set; }
        public byte Rtd1Measure { get; set; }
        public float Rtd2CoefficientA { get; set; }
        public float Rtd2CoefficientB { get; set; }
        public float Rtd2CoefficientC { get; set; }
        public byte Rtd2Measure { get; set; }
        public bool Simulator1Enable { get; set; }
        public float Simulator1Value { get; set; }
        public bool Simulator2Enable { get; set; }
        public float Simulator2Value { get; set; }
    }
    public class PropertiesData2_RfMiniLogger : PropertiesData
    {
        public ushort BatteryCapacity { get; set; }
        public FirmwareID FirmwareId { get; set; }
        public uint FirmwareVersion { get; set; }
        public bool LedFlashEnable { get; set; }
        public float NTCBConst { get; set; }
        public float NTCR25 { get; set; }
        public uint PCBNumber { get; set; }
        public uint PCBVersion { get; set; }
        public ushort PropertyId { get; set; }
        public DateTime RPCDate { get; set; }
        public uint RPCId { get; set; }
        public bool TempSimulationEnable { get; set; }
        public float TempSimulationValue { get; set; }
    }
    public class PropertiesData2_RfMiniLoggerAdc : PropertiesData
    {
        public float AdcMaxValue { get; set; }
        public float AdcMinValue { get; set; }
        public bool AdcSimulationEnable { get; set; }
        public float AdcSimulationValue { get; set; }
        public ushort BatteryCapacity { get; set; }
        public FirmwareID FirmwareId { get; set; }
        public uint FirmwareVersion { get; set; }
        public bool LedFlashEnable { get; set; }
        public uint PCBNumber { get; set; }
        public uint PCBVersion { get; set; }
        public ushort PropertyId { get; set; }
        public DateTime RPCDate { get; set; }
        public uint RPCId { get; set; }
    }
    public class PropertiesData2_RfMiniLoggerBoschHT : PropertiesData
    {
        public ushort BatteryCapacity { get; set; }
        public FirmwareID FirmwareId { get; set; }
        public uint FirmwareVersion { get; set; }
        public bool HumiSimulationEnable { get; set; }
        public float HumiSimulationValue { get; set; }
        public bool LedFlashEnable { get; set; }
        public uint PCBNumber { get; set; }
        public uint PCBVersion { get; set; }
        public ushort PropertyId { get; set; }
        public DateTime RPCDate { get; set; }
        public uint RPCId { get; set; }
        public bool TempSimulationEnable { get; set; }
        public float TempSimulationValue { get; set; }
    }
    public class PropertiesData2_RfMiniLoggerDi : PropertiesData
    {
        public ushort BatteryCapacity { get; set; }
        public FirmwareID FirmwareId { get; set; }
        public uint FirmwareVersion { get; set; }
        public bool LedFlashEnable { get; set; }
        public uint PCBNumber { get; set; }
        public uint PCBVersion { get; set; }
        public ushort PropertyId { get; set; }
        public DateTime RPCDate { get; set; }
        public uint RPCId { get; set; }
    }
    public class PropertiesData2_RfMiniLoggerLight : PropertiesData
    {
        public ushort BatteryCapacity { get; set; }
        public FirmwareID FirmwareId { get; set; }
        public uint FirmwareVersion { get; set; }
        public bool LedFlashEnable { get; set; }
        public bool LightSimulationEnable { get; set; }
        public float LightSimulationValue { get; set; }
        public uint PCBNumber { get; set; }
        public uint PCBVersion { get; set; }
        public ushort PropertyId { get; set; }
        public DateTime RPCDate { get; set; }
        public uint RPCId { get; set; }
    }
    public class PropertiesData2_V2_RfMiniLogger : PropertiesData
    {
        public ushort BatteryCapacity { get; set; }
        public FirmwareID FirmwareId { get; set; }
        public uint FirmwareVersion { get; set; }
        public bool LedFlashEnable { get; set; }
        public float NTCBConst { get; set; }
        public float NTCR25 { get; set; }
        public uint PCBNumber { get; set; }
        public uint PCBVersion { get; set; }
        public ushort PropertyId { get; set; }
        public DateTime RPCDate { get; set; }
        public uint RPCId { get; set; }
        public bool TempSimulationEnable { get; set; }
        public float TempSimulationValue { get; set; }
    }
    public class PropertiesData2_V2_RfMiniLoggerAdc : PropertiesData
    {
        public float AdcMaxValue { get; set; }
        public float AdcMinValue { get; set; }
        public bool AdcSimulationEnable { get; set; }
        public float AdcSimulationValue { get; set; }
        public byte AdcSubType { get; set; }
        public ushort BatteryCapacity { get; set; }
        public FirmwareID FirmwareId { get; set; }
        public uint FirmwareVersion { get; set; }
        public bool LedFlashEnable { get; set; }
        public uint PCBNumber { get; set; }
        public uint PCBVersion { get; set; }
        public ushort PropertyId { get; set; }
        public DateTime RPCDate { get; set; }
        public uint RPCId { get; set; }
    }
    public class PropertiesData2_V2_RfMiniLoggerDi : PropertiesData
    {
        public ushort BatteryCapacity { get; set; }
        public FirmwareID FirmwareId { get; set; }
        public uint FirmwareVersion { get; set; }
        public bool LedFlashEnable { get; set; }
        public uint PCBNumber { get; set; }
        public uint PCBVersion { get; set; }
        public ushort PropertyId { get; set; }
        public DateTime RPCDate { get; set; }
        public uint RPCId { get; set; }
    }
    public class PropertiesData_Clip_CO2 : PropertiesData
    {
        public byte Address { get; set; }
        public bool CO2ABCEnable { get; set; }
        public byte CO2ABCIntervalDays { get; set; }
        public float CO2ERCTargetValue { get; set; }
        public byte CO2Filter { get; set; }
        public ushort CO2MeasurePeriod { get; set; }
        public ushort CO2Range { get; set; }
        public bool CO2SimulationEnable { get; set; }
        public float CO2SimulationValue { get; set; }
    }
    public class PropertiesData_Clip_DiffPress : PropertiesData
    {
        public byte Address { get; set; }
        public byte DiffPressFilter { get; set; }
        public bool DiffPressSimulationEnable { get; set; }
        public float DiffPressSimulationValue { get; set; }
    }
    public class PropertiesData_Clip_DiffPress_V2 : PropertiesData
    {
        public byte Address { get; set; }
        public byte DiffPressFilter { get; set; }
        public bool DiffPressRangeLimiterEnable { get; set; }
        public bool DiffPressSimulationEnable { get; set; }
        public float DiffPressSimulationValue { get; set; }
    }
    public class PropertiesData_GateWay : PropertiesData
    {
        public byte AuditTrailLevel { get; set; }
        public uint Flags { get; set; }
        public IPAddress Gateway { get; set; }
        public IPAddress IPAddress { get; set; }
        public IPAddress PrimaryDNS { get; set; }
        public IPAddress SecondaryDNS { get; set; }
        public IPAddress Subnet { get; set; }
        public uint TCPFlags { get; set; }
        public string WebServiceHost { get; set; }
        public ushort WebServicePort { get; set; }
        public string WebServiceUrl { get; set; }
    }
    public class PropertiesData_HCD_IC : PropertiesData
    {
        public byte Address { get; set; }
        public byte Calculation { get; set; }
        public float HumiLimit { get; set; }
        public bool HumiSimulationEnable { get; set; }
        public float HumiSimulationValue { get; set; }
        public bool TempSimulationEnable { get; set; }
        public float TempSimulationValue { get; set; }
    }
    public class PropertiesData_LanDisplay : PropertiesData
    {
        public byte AuditTrailLevel { get; set; }
        public byte DisplayContrast { get; set; }
        public uint Flags { get; set; }
        public IPAddress Gateway { get; set; }
        public IPAddress IPAddress { get; set; }
        public IPAddress PrimaryDNS { get; set; }
        public IPAddress SecondaryDNS { get; set; }
        public IPAddress Subnet { get; set; }
        public uint TCPFlags { get; set; }
        public string WebServiceHost { get; set; }
        public ushort WebServicePort { get; set; }
        public string WebServiceUrl { get; set; }
    }
    public class PropertiesData_LanDo : PropertiesData
    {
        public byte AuditTrailLevel { get; set; }
        public uint Flags { get; set; }
        public IPAddress Gateway { get; set; }
        public IPAddress IPAddress { get; set; }
        public byte LEDBlinkMode { get; set; }
        public uint LogInterval { get; set; }
        public IPAddress PrimaryDNS { get; set; }
        public IPAddress SecondaryDNS { get; set; }
        public IPAddress Subnet { get; set; }
        public uint TCPFlags { get; set; }
        public string WebServiceHost { get; set; }
        public ushort WebServicePort { get; set; }
        public string WebServiceUrl { get; set; }
    }
    public class PropertiesData_LanLogger : PropertiesData
    {
        public byte AuditTrailLevel { get; set; }
        public ushort BatteryCapacity { get; set; }
        public uint Flags { get; set; }
        public IPAddress Gateway { get; set; }
        public IPAddress IPAddress { get; set; }
        public byte LEDBlinkMode { get; set; }
        public uint LogInterval { get; set; }
        public IPAddress PrimaryDNS { get; set; }
        public IPAddress SecondaryDNS { get; set; }
        public IPAddress Subnet { get; set; }
        public uint TCPFlags { get; set; }
        public string WebServiceHost { get; set; }
        public ushort WebServicePort { get; set; }
        public string WebServiceUrl { get; set; }
    }
    public class PropertiesData_LanLoggerAdc : PropertiesData
    {
        public byte AuditTrailLevel { get; set; }
        public uint Flags { get; set; }
        public IPAddress Gateway { get; set; }
        public IPAddress IPAddress { get; set; }
        public float Input1ScaleHigh { get; set; }
        public float Input1ScaleLow { get; set; }
        public byte Input1Type { get; set; }
        public float Input2ScaleHigh { get; set; }
        public float Input2ScaleLow { get; set; }
        public byte Input2Type { get; set; }
        public byte LEDBlinkMode { get; set; }
        public uint LogInterval { get; set; }
        public byte ModbusByteOrder { get; set; }
        public bool OpenLoopDetection1Enable { get; set; }
        public bool OpenLoopDetection2Enable { get; set; }
        public bool OverloadDetection1Enable { get; set; }
        public bool OverloadDetection2Enable { get; set; }
        public IPAddress PrimaryDNS { get; set; }
        public IPAddress SecondaryDNS { get; set; }
        public bool Simulator1Enable { get; set; }
        public float Simulator1Value { get; set; }
        public bool Simulator2Enable { get; set; }
        public float Simulator2Value { get; set; }
        public IPAddress Subnet { get; set; }
        public uint TCPFlags { get; set; }
        public bool UnderloadDetection1Enable { get; set; }
        public bool UnderloadDetection2Enable { get; set; }
        public string WebServiceHost { get; set; }
        public ushort WebServicePort { get; set; }
        public string WebServiceUrl { get; set; }
    }
    public class PropertiesData_LanLoggerD : PropertiesData
    {
        public byte AuditTrailLevel { get; set; }
        public ushort BatteryCapacity { get; set; }
        public byte BuzzerMode { get; set; }
        public bool BuzzerOnAlarm { get; set; }
        public bool BuzzerOnError { get; set; }
        public bool BuzzerOnWarning { get; set; }
        public byte DisplayContrast { get; set; }
        public uint Flags { get; set; }
        public IPAddress Gateway { get; set; }
        public IPAddress IPAddress { get; set; }
        public byte LEDBlinkMode { get; set; }
        public uint LogInterval { get; set; }
        public byte ModbusByteOrder { get; set; }
        public IPAddress PrimaryDNS { get; set; }
        public IPAddress SecondaryDNS { get; set; }
        public IPAddress Subnet { get; set; }
        public uint TCPFlags { get; set; }
        public string WebServiceHost { get; set; }
        public ushort WebServicePort { get; set; }
        public string WebServiceUrl { get; set; }
    }
    public class PropertiesData_LanLoggerDi : PropertiesData
    {
        public byte AuditTrailLevel { get; set; }
        public ushort BatteryCapacity { get; set; }
        public uint Flags { get; set; }
        public IPAddress Gateway { get; set; }
        public IPAddress IPAddress { get; set; }
        public byte Input1ReedMode { get; set; }
        public byte Input2ReedMode { get; set; }
        public byte LEDBlinkMode { get; set; }
        public uint LogInterval { get; set; }
        public IPAddress PrimaryDNS { get; set; }
        public IPAddress SecondaryDNS { get; set; }
        public IPAddress Subnet { get; set; }
        public uint TCPFlags { get; set; }
        public string WebServiceHost { get; set; }
        public ushort WebServicePort { get; set; }
        public string WebServiceUrl { get; set; }
    }
    public class PropertiesData_LanLoggerPT100 : PropertiesData
    {
        public byte AuditTrailLevel { get; set; }
        public ushort BatteryCapacity { get; set; }
        public uint Flags { get; set; }
        public IPAddress Gateway { get; set; }
        public IPAddress IPAddress { get; set; }
        public byte LEDBlinkMode { get; set; }
        public uint LogInterval { get; set; }
        public byte ModbusByteOrder { get; set; }
        public IPAddress PrimaryDNS { get; set; }
        public float Rtd1CoefficientA { get; set; }
        public float Rtd1CoefficientB { get; set; }
        public float Rtd1CoefficientC { get; set; }
        public byte Rtd1Measure { get; set; }
        public float Rtd2CoefficientA { get; set; }
        public float Rtd2CoefficientB { get; set; }
        public float Rtd2CoefficientC { get; set; }
        public byte Rtd2Measure { get; set; }
        public IPAddress SecondaryDNS { get; set; }
        public bool Simulator1Enable { get; set; }
        public float Simulator1Value { get; set; }
        public bool Simulator2Enable { get; set; }
        public float Simulator2Value { get; set; }
        public IPAddress Subnet { get; set; }
        public uint TCPFlags { get; set; }
        public string WebServiceHost { get; set; }
        public ushort WebServicePort { get; set; }
        public string WebServiceUrl { get; set; }
    }
    public class PropertiesData_LanLogger_V2 : PropertiesData
    {
        public byte AuditTrailLevel { get; set; }
        public ushort BatteryCapacity { get; set; }
        public uint Flags { get; set; }
        public IPAddress Gateway { get; set; }
        public IPAddress IPAddress { get; set; }
        public byte LEDBlinkMode { get; set; }
        public uint LogInterval { get; set; }
        public byte ModbusByteOrder { get; set; }
        public IPAddress PrimaryDNS { get; set; }
        public IPAddress SecondaryDNS { get; set; }
        public IPAddress Subnet { get; set; }
        public uint TCPFlags { get; set; }
        public string WebServiceHost { get; set; }
        public ushort WebServicePort { get; set; }
        public string WebServiceUrl { get; set; }
    }
    public class PropertiesData_Probe : PropertiesData
    {
        public byte Address { get; set; }
        public byte Calculation { get; set; }
        public float HumiLimit { get; set; }
        public bool HumiSimulationEnable { get; set; }
        public float HumiSimulationValue { get; set; }
        public bool TempSimulationEnable { get; set; }
        public float TempSimulationValue { get; set; }
    }
    public class PropertiesData_RfMiniLoggerBoschBT : PropertiesData
    {
        public ushort BatteryCapacity { get; set; }
        public FirmwareID FirmwareId { get; set; }
        public uint FirmwareVersion { get; set; }
        public bool LedFlashEnable { get; set; }
        public uint PCBNumber { get; set; }
        public uint PCBVersion { get; set; }
        public bool PressureSimulationEnable { get; set; }
        public float PressureSimulationValue { get; set; }
        public ushort PropertyId { get; set; }
        public DateTime RPCDate { get; set; }
        public uint RPCId { get; set; }
        public bool TempSimulationEnable { get; set; }
        public float TempSimulationValue { get; set; }
    }
    public class PropertiesData_TCD : PropertiesData
    {
        public byte Address { get; set; }
        public string FreeText { get; set; }
        public byte ModbusByteOrder { get; set; }
        public float PT100CoeffA { get; set; }
        public float PT100CoeffB { get; set; }
        public float PT100CoeffC { get; set; }
        public byte TempFilter { get; set; }
        public bool TempSimulationEnable { get; set; }
        public float TempSimulationValue { get; set; }
    }
    public class PropertiesData_WifiLogger : PropertiesData
    {
        public ushort BatteryCapacity { get; set; }
        public bool Dhcp { get; set; }
        public bool DisplayDisable { get; set; }
        public uint Flags { get; set; }
        public IPAddress Gateway { get; set; }
        public IPAddress IPAddress { get; set; }
        public float Input1NTCBConst { get; set; }
        public float Input1NTCR25 { get; set; }
        public byte Input1NTCType { get; set; }
        public byte LEDBlinkMode { get; set; }
        public uint LogInterval { get; set; }
        public byte ModbusByteOrder { get; set; }
        public ushort ModbusPort { get; set; }
        public byte OperationMode { get; set; }
        public IPAddress PrimaryDNS { get; set; }
        public IPAddress SecondaryDNS { get; set; }
        public bool Simulator1Enable { get; set; }
        public float Simulator1Value { get; set; }
        public bool Simulator2Enable { get; set; }
        public float Simulator2Value { get; set; }
        public bool Simulator3Enable { get; set; }
        public float Simulator3Value { get; set; }
        public IPAddress Subnet { get; set; }
        public uint TCPFlags { get; set; }
        public string WebServiceHost { get; set; }
        public string WebServicePath { get; set; }
        public ushort WebServicePort { get; set; }
        public string WebServiceScheme { get; set; }
        public string WebServiceUrl { get; set; }
    }
    public class PropertiesData_WifiLoggerHCD : PropertiesData
    {
        public ushort BatteryCapacity { get; set; }
        public bool Dhcp { get; set; }
        public bool DisplayDisable { get; set; }
        public uint Flags { get; set; }
        public IPAddress Gateway { get; set; }
        public IPAddress IPAddress { get; set; }
        public byte LEDBlinkMode { get; set; }
        public uint LogInterval { get; set; }
        public byte ModbusByteOrder { get; set; }
        public ushort ModbusPort { get; set; }
        public byte OperationMode { get; set; }
        public IPAddress PrimaryDNS { get; set; }
        public IPAddress SecondaryDNS { get; set; }
        public IPAddress Subnet { get; set; }
        public uint TCPFlags { get; set; }
        public string WebServiceHost { get; set; }
        public string WebServicePath { get; set; }
        public ushort WebServicePort { get; set; }
        public string WebServiceScheme { get; set; }
        public string WebServiceUrl { get; set; }
    }
}
