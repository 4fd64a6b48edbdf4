namespace Brasatra.RMS.App.Lib.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Devices {
        
        private static global::System.Resources.ResourceManager _resmgr;
        
        private static global::System.Globalization.CultureInfo _culture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Devices() {
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private static global::System.Resources.ResourceManager GetResourceManager()
        {
            if (object.ReferenceEquals(_resmgr, null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Brasatra.RMS.App.Lib.Resources.Devices", typeof(Devices).Assembly);
                _resmgr = temp;
            }
            return _resmgr;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                return GetResourceManager();
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return _culture;
            }
            set {
                _culture = value;
            }
        }
        
        public static string CategoryADC__0_ {
            get {
                return GetResourceManager().GetString("CategoryADC {0}", _culture);
            }
        }
        
        public static string CategoryDevice {
            get {
                return GetResourceManager().GetString("CategoryDevice", _culture);
            }
        }
        
        public static string CategoryDigitalIn__0_ {
            get {
                return GetResourceManager().GetString("CategoryDigitalIn {0}", _culture);
            }
        }
        
        public static string CategoryFixed_Values {
            get {
                return GetResourceManager().GetString("CategoryFixed Values", _culture);
            }
        }
        
        public static string CategoryModbus {
            get {
                return GetResourceManager().GetString("CategoryModbus", _culture);
            }
        }
        
        public static string CategoryNetwork {
            get {
                return GetResourceManager().GetString("CategoryNetwork", _culture);
            }
        }
        
        public static string CategoryNTC__0_ {
            get {
                return GetResourceManager().GetString("CategoryNTC {0}", _culture);
            }
        }
        
        public static string CategoryPT100__0_ {
            get {
                return GetResourceManager().GetString("CategoryPT100 {0}", _culture);
            }
        }
        
        public static string CategoryRMS {
            get {
                return GetResourceManager().GetString("CategoryRMS", _culture);
            }
        }
        
        public static string CategorySensor {
            get {
                return GetResourceManager().GetString("CategorySensor", _culture);
            }
        }
        
        public static string CategoryUnits {
            get {
                return GetResourceManager().GetString("CategoryUnits", _culture);
            }
        }
        
        public static string CategoryWifi {
            get {
                return GetResourceManager().GetString("CategoryWifi", _culture);
            }
        }
        
        public static string eAdcInputTypeC020mA {
            get {
                return GetResourceManager().GetString("eAdcInputTypeC020mA", _culture);
            }
        }
        
        public static string eAdcInputTypeC420mA {
            get {
                return GetResourceManager().GetString("eAdcInputTypeC420mA", _culture);
            }
        }
        
        public static string eAdcInputTypeV001V {
            get {
                return GetResourceManager().GetString("eAdcInputTypeV001V", _culture);
            }
        }
        
        public static string eAdcInputTypeV005V {
            get {
                return GetResourceManager().GetString("eAdcInputTypeV005V", _culture);
            }
        }
        
        public static string eAdcInputTypeV010V {
            get {
                return GetResourceManager().GetString("eAdcInputTypeV010V", _culture);
            }
        }
        
        public static string eAuditTrailLevelDebug {
            get {
                return GetResourceManager().GetString("eAuditTrailLevelDebug", _culture);
            }
        }
        
        public static string eAuditTrailLevelError {
            get {
                return GetResourceManager().GetString("eAuditTrailLevelError", _culture);
            }
        }
        
        public static string eAuditTrailLevelNote {
            get {
                return GetResourceManager().GetString("eAuditTrailLevelNote", _culture);
            }
        }
        
        public static string eAuditTrailLevelOff {
            get {
                return GetResourceManager().GetString("eAuditTrailLevelOff", _culture);
            }
        }
        
        public static string eAuditTrailLevelTrace {
            get {
                return GetResourceManager().GetString("eAuditTrailLevelTrace", _culture);
            }
        }
        
        public static string eAuditTrailLevelWarning {
            get {
                return GetResourceManager().GetString("eAuditTrailLevelWarning", _culture);
            }
        }
        
        public static string eCO2FilterFiltered {
            get {
                return GetResourceManager().GetString("eCO2FilterFiltered", _culture);
            }
        }
        
        public static string eCO2FilterFilteredAndAPC {
            get {
                return GetResourceManager().GetString("eCO2FilterFilteredAndAPC", _culture);
            }
        }
        
        public static string eCO2FilterUnfiltered {
            get {
                return GetResourceManager().GetString("eCO2FilterUnfiltered", _culture);
            }
        }
        
        public static string eCO2FilterUnfilteredAndAPC {
            get {
                return GetResourceManager().GetString("eCO2FilterUnfilteredAndAPC", _culture);
            }
        }
        
        public static string eCO2SensorRangeRange0to10000 {
            get {
                return GetResourceManager().GetString("eCO2SensorRangeRange0to10000", _culture);
            }
        }
        
        public static string eCO2SensorRangeRange0to2000 {
            get {
                return GetResourceManager().GetString("eCO2SensorRangeRange0to2000", _culture);
            }
        }
        
        public static string eCO2SensorRangeRange0to5000 {
            get {
                return GetResourceManager().GetString("eCO2SensorRangeRange0to5000", _culture);
            }
        }
        
        public static string eDiffPressFilterAverage0 {
            get {
                return GetResourceManager().GetString("eDiffPressFilterAverage0", _culture);
            }
        }
        
        public static string eDiffPressFilterAverage16 {
            get {
                return GetResourceManager().GetString("eDiffPressFilterAverage16", _culture);
            }
        }
        
        public static string eDiffPressFilterAverage2 {
            get {
                return GetResourceManager().GetString("eDiffPressFilterAverage2", _culture);
            }
        }
        
        public static string eDiffPressFilterAverage4 {
            get {
                return GetResourceManager().GetString("eDiffPressFilterAverage4", _culture);
            }
        }
        
        public static string eDiffPressFilterAverage8 {
            get {
                return GetResourceManager().GetString("eDiffPressFilterAverage8", _culture);
            }
        }
        
        public static string eLEDBlinkModeEvery100Measurements {
            get {
                return GetResourceManager().GetString("eLEDBlinkModeEvery100Measurements", _culture);
            }
        }
        
        public static string eLEDBlinkModeEvery10Measurements {
            get {
                return GetResourceManager().GetString("eLEDBlinkModeEvery10Measurements", _culture);
            }
        }
        
        public static string eLEDBlinkModeEvery1Measurement {
            get {
                return GetResourceManager().GetString("eLEDBlinkModeEvery1Measurement", _culture);
            }
        }
        
        public static string eLEDBlinkModeEvery20Measurements {
            get {
                return GetResourceManager().GetString("eLEDBlinkModeEvery20Measurements", _culture);
            }
        }
        
        public static string eLEDBlinkModeEvery2Measurements {
            get {
                return GetResourceManager().GetString("eLEDBlinkModeEvery2Measurements", _culture);
            }
        }
        
        public static string eLEDBlinkModeEvery30Measurements {
            get {
                return GetResourceManager().GetString("eLEDBlinkModeEvery30Measurements", _culture);
            }
        }
        
        public static string eLEDBlinkModeEvery3Measurements {
            get {
                return GetResourceManager().GetString("eLEDBlinkModeEvery3Measurements", _culture);
            }
        }
        
        public static string eLEDBlinkModeEvery50Measurements {
            get {
                return GetResourceManager().GetString("eLEDBlinkModeEvery50Measurements", _culture);
            }
        }
        
        public static string eLEDBlinkModeEvery5Measurements {
            get {
                return GetResourceManager().GetString("eLEDBlinkModeEvery5Measurements", _culture);
            }
        }
        
        public static string eLEDBlinkModeOff {
            get {
                return GetResourceManager().GetString("eLEDBlinkModeOff", _culture);
            }
        }
        
        public static string eModbusByteOrderTypeBigEndian {
            get {
                return GetResourceManager().GetString("eModbusByteOrderTypeBigEndian", _culture);
            }
        }
        
        public static string eModbusByteOrderTypeLittleEndian {
            get {
                return GetResourceManager().GetString("eModbusByteOrderTypeLittleEndian", _culture);
            }
        }
        
        public static string eModbusByteOrderTypeMidBigEndian {
            get {
                return GetResourceManager().GetString("eModbusByteOrderTypeMidBigEndian", _culture);
            }
        }
        
        public static string eModbusByteOrderTypeMidLittleEndian {
            get {
                return GetResourceManager().GetString("eModbusByteOrderTypeMidLittleEndian", _culture);
            }
        }
        
        public static string eModbusFloatOrderTypeByteAndWordSwap {
            get {
                return GetResourceManager().GetString("eModbusFloatOrderTypeByteAndWordSwap", _culture);
            }
        }
        
        public static string eModbusFloatOrderTypeByteSwap {
            get {
                return GetResourceManager().GetString("eModbusFloatOrderTypeByteSwap", _culture);
            }
        }
        
        public static string eModbusFloatOrderTypeNoChange {
            get {
                return GetResourceManager().GetString("eModbusFloatOrderTypeNoChange", _culture);
            }
        }
        
        public static string eModbusFloatOrderTypeWordSwap {
            get {
                return GetResourceManager().GetString("eModbusFloatOrderTypeWordSwap", _culture);
            }
        }
        
        public static string eProbeCalculationDewPoint {
            get {
                return GetResourceManager().GetString("eProbeCalculationDewPoint", _culture);
            }
        }
        
        public static string eProbeCalculationFrostPoint {
            get {
                return GetResourceManager().GetString("eProbeCalculationFrostPoint", _culture);
            }
        }
        
        public static string eProbeCalculationNone {
            get {
                return GetResourceManager().GetString("eProbeCalculationNone", _culture);
            }
        }
        
        public static string eRfMiniAdcSubTypeC020mA {
            get {
                return GetResourceManager().GetString("eRfMiniAdcSubTypeC020mA", _culture);
            }
        }
        
        public static string eRfMiniAdcSubTypeC420mA {
            get {
                return GetResourceManager().GetString("eRfMiniAdcSubTypeC420mA", _culture);
            }
        }
        
        public static string eRTDMeasureWire_2 {
            get {
                return GetResourceManager().GetString("eRTDMeasureWire_2", _culture);
            }
        }
        
        public static string eRTDMeasureWire_3 {
            get {
                return GetResourceManager().GetString("eRTDMeasureWire_3", _culture);
            }
        }
        
        public static string eRTDMeasureWire_4 {
            get {
                return GetResourceManager().GetString("eRTDMeasureWire_4", _culture);
            }
        }
        
        public static string eWifiNtcTypeSensorDataFile {
            get {
                return GetResourceManager().GetString("eWifiNtcTypeSensorDataFile", _culture);
            }
        }
        
        public static string eWifiNtcTypeUseR25AndB {
            get {
                return GetResourceManager().GetString("eWifiNtcTypeUseR25AndB", _culture);
            }
        }
        
        public static string PropertyAdcMaxValue {
            get {
                return GetResourceManager().GetString("PropertyAdcMaxValue", _culture);
            }
        }
        
        public static string PropertyAdcMinValue {
            get {
                return GetResourceManager().GetString("PropertyAdcMinValue", _culture);
            }
        }
        
        public static string PropertyAdcSimulationEnable {
            get {
                return GetResourceManager().GetString("PropertyAdcSimulationEnable", _culture);
            }
        }
        
        public static string PropertyAdcSimulationValue {
            get {
                return GetResourceManager().GetString("PropertyAdcSimulationValue", _culture);
            }
        }
        
        public static string PropertyAdcSubType {
            get {
                return GetResourceManager().GetString("PropertyAdcSubType", _culture);
            }
        }
        
        public static string PropertyAddress {
            get {
                return GetResourceManager().GetString("PropertyAddress", _culture);
            }
        }
        
        public static string PropertyAuditTrailLevel {
            get {
                return GetResourceManager().GetString("PropertyAuditTrailLevel", _culture);
            }
        }
        
        public static string PropertyBatteryCapacity {
            get {
                return GetResourceManager().GetString("PropertyBatteryCapacity", _culture);
            }
        }
        
        public static string PropertyBuzzerOnAlarm {
            get {
                return GetResourceManager().GetString("PropertyBuzzerOnAlarm", _culture);
            }
        }
        
        public static string PropertyBuzzerOnError {
            get {
                return GetResourceManager().GetString("PropertyBuzzerOnError", _culture);
            }
        }
        
        public static string PropertyBuzzerOnWarning {
            get {
                return GetResourceManager().GetString("PropertyBuzzerOnWarning", _culture);
            }
        }
        
        public static string PropertyCalculation {
            get {
                return GetResourceManager().GetString("PropertyCalculation", _culture);
            }
        }
        
        public static string PropertyCO2ABCEnable {
            get {
                return GetResourceManager().GetString("PropertyCO2ABCEnable", _culture);
            }
        }
        
        public static string PropertyCO2ABCIntervalDays {
            get {
                return GetResourceManager().GetString("PropertyCO2ABCIntervalDays", _culture);
            }
        }
        
        public static string PropertyCO2ERCTargetValue {
            get {
                return GetResourceManager().GetString("PropertyCO2ERCTargetValue", _culture);
            }
        }
        
        public static string PropertyCO2Filter {
            get {
                return GetResourceManager().GetString("PropertyCO2Filter", _culture);
            }
        }
        
        public static string PropertyCO2MeasurePeriod {
            get {
                return GetResourceManager().GetString("PropertyCO2MeasurePeriod", _culture);
            }
        }
        
        public static string PropertyCO2Range {
            get {
                return GetResourceManager().GetString("PropertyCO2Range", _culture);
            }
        }
        
        public static string PropertyCO2SimulationEnable {
            get {
                return GetResourceManager().GetString("PropertyCO2SimulationEnable", _culture);
            }
        }
        
        public static string PropertyCO2SimulationValue {
            get {
                return GetResourceManager().GetString("PropertyCO2SimulationValue", _culture);
            }
        }
        
        public static string PropertyDhcp {
            get {
                return GetResourceManager().GetString("PropertyDhcp", _culture);
            }
        }
        
        public static string PropertyDiffPressFilter {
            get {
                return GetResourceManager().GetString("PropertyDiffPressFilter", _culture);
            }
        }
        
        public static string PropertyDiffPressRangeLimiterEnable {
            get {
                return GetResourceManager().GetString("PropertyDiffPressRangeLimiterEnable", _culture);
            }
        }
        
        public static string PropertyDiffPressSimulationEnable {
            get {
                return GetResourceManager().GetString("PropertyDiffPressSimulationEnable", _culture);
            }
        }
        
        public static string PropertyDiffPressSimulationValue {
            get {
                return GetResourceManager().GetString("PropertyDiffPressSimulationValue", _culture);
            }
        }
        
        public static string PropertyDisplayContrast {
            get {
                return GetResourceManager().GetString("PropertyDisplayContrast", _culture);
            }
        }
        
        public static string PropertyDisplayDisable {
            get {
                return GetResourceManager().GetString("PropertyDisplayDisable", _culture);
            }
        }
        
        public static string PropertyFreeText {
            get {
                return GetResourceManager().GetString("PropertyFreeText", _culture);
            }
        }
        
        public static string PropertyGateway {
            get {
                return GetResourceManager().GetString("PropertyGateway", _culture);
            }
        }
        
        public static string PropertyHumiLimit {
            get {
                return GetResourceManager().GetString("PropertyHumiLimit", _culture);
            }
        }
        
        public static string PropertyHumiSimulationEnable {
            get {
                return GetResourceManager().GetString("PropertyHumiSimulationEnable", _culture);
            }
        }
        
        public static string PropertyHumiSimulationValue {
            get {
                return GetResourceManager().GetString("PropertyHumiSimulationValue", _culture);
            }
        }
        
        public static string PropertyInput0NTCBConst {
            get {
                return GetResourceManager().GetString("PropertyInput0NTCBConst", _culture);
            }
        }
        
        public static string PropertyInput0NTCR25 {
            get {
                return GetResourceManager().GetString("PropertyInput0NTCR25", _culture);
            }
        }
        
        public static string PropertyInput0NTCType {
            get {
                return GetResourceManager().GetString("PropertyInput0NTCType", _culture);
            }
        }
        
        public static string PropertyInput0ReedMode {
            get {
                return GetResourceManager().GetString("PropertyInput0ReedMode", _culture);
            }
        }
        
        public static string PropertyInput0ScaleHigh {
            get {
                return GetResourceManager().GetString("PropertyInput0ScaleHigh", _culture);
            }
        }
        
        public static string PropertyInput0ScaleLow {
            get {
                return GetResourceManager().GetString("PropertyInput0ScaleLow", _culture);
            }
        }
        
        public static string PropertyInput0Type {
            get {
                return GetResourceManager().GetString("PropertyInput0Type", _culture);
            }
        }
        
        public static string PropertyIPAddress {
            get {
                return GetResourceManager().GetString("PropertyIPAddress", _culture);
            }
        }
        
        public static string PropertyLEDBlinkMode {
            get {
                return GetResourceManager().GetString("PropertyLEDBlinkMode", _culture);
            }
        }
        
        public static string PropertyLedFlashEnable {
            get {
                return GetResourceManager().GetString("PropertyLedFlashEnable", _culture);
            }
        }
        
        public static string PropertyLightSimulationEnable {
            get {
                return GetResourceManager().GetString("PropertyLightSimulationEnable", _culture);
            }
        }
        
        public static string PropertyLightSimulationValue {
            get {
                return GetResourceManager().GetString("PropertyLightSimulationValue", _culture);
            }
        }
        
        public static string PropertyLogInterval {
            get {
                return GetResourceManager().GetString("PropertyLogInterval", _culture);
            }
        }
        
        public static string PropertyModbusByteOrder {
            get {
                return GetResourceManager().GetString("PropertyModbusByteOrder", _culture);
            }
        }
        
        public static string PropertyModbusPort {
            get {
                return GetResourceManager().GetString("PropertyModbusPort", _culture);
            }
        }
        
        public static string PropertyNTCBConst {
            get {
                return GetResourceManager().GetString("PropertyNTCBConst", _culture);
            }
        }
        
        public static string PropertyNTCR25 {
            get {
                return GetResourceManager().GetString("PropertyNTCR25", _culture);
            }
        }
        
        public static string PropertyOpenLoopDetection0Enable {
            get {
                return GetResourceManager().GetString("PropertyOpenLoopDetection0Enable", _culture);
            }
        }
        
        public static string PropertyOverloadDetection0Enable {
            get {
                return GetResourceManager().GetString("PropertyOverloadDetection0Enable", _culture);
            }
        }
        
        public static string PropertyPassword {
            get {
                return GetResourceManager().GetString("PropertyPassword", _culture);
            }
        }
        
        public static string PropertyPressureSimulationEnable {
            get {
                return GetResourceManager().GetString("PropertyPressureSimulationEnable", _culture);
            }
        }
        
        public static string PropertyPressureSimulationValue {
            get {
                return GetResourceManager().GetString("PropertyPressureSimulationValue", _culture);
            }
        }
        
        public static string PropertyPrimaryDNS {
            get {
                return GetResourceManager().GetString("PropertyPrimaryDNS", _culture);
            }
        }
        
        public static string PropertyPT100CoeffA {
            get {
                return GetResourceManager().GetString("PropertyPT100CoeffA", _culture);
            }
        }
        
        public static string PropertyPT100CoeffB {
            get {
                return GetResourceManager().GetString("PropertyPT100CoeffB", _culture);
            }
        }
        
        public static string PropertyPT100CoeffC {
            get {
                return GetResourceManager().GetString("PropertyPT100CoeffC", _culture);
            }
        }
        
        public static string PropertyRtd0CoefficientA {
            get {
                return GetResourceManager().GetString("PropertyRtd0CoefficientA", _culture);
            }
        }
        
        public static string PropertyRtd0CoefficientB {
            get {
                return GetResourceManager().GetString("PropertyRtd0CoefficientB", _culture);
            }
        }
        
        public static string PropertyRtd0CoefficientC {
            get {
                return GetResourceManager().GetString("PropertyRtd0CoefficientC", _culture);
            }
        }
        
        public static string PropertyRtd0Measure {
            get {
                return GetResourceManager().GetString("PropertyRtd0Measure", _culture);
            }
        }
        
        public static string PropertySecondaryDNS {
            get {
                return GetResourceManager().GetString("PropertySecondaryDNS", _culture);
            }
        }
        
        public static string PropertySimulator1Enable {
            get {
                return GetResourceManager().GetString("PropertySimulator1Enable", _culture);
            }
        }
        
        public static string PropertySimulator1Value {
            get {
                return GetResourceManager().GetString("PropertySimulator1Value", _culture);
            }
        }
        
        public static string PropertySimulator2Enable {
            get {
                return GetResourceManager().GetString("PropertySimulator2Enable", _culture);
            }
        }
        
        public static string PropertySimulator2Value {
            get {
                return GetResourceManager().GetString("PropertySimulator2Value", _culture);
            }
        }
        
        public static string PropertySSID {
            get {
                return GetResourceManager().GetString("PropertySSID", _culture);
            }
        }
        
        public static string PropertySubnet {
            get {
                return GetResourceManager().GetString("PropertySubnet", _culture);
            }
        }
        
        public static string PropertyTempFilter {
            get {
                return GetResourceManager().GetString("PropertyTempFilter", _culture);
            }
        }
        
        public static string PropertyTempSimulationEnable {
            get {
                return GetResourceManager().GetString("PropertyTempSimulationEnable", _culture);
            }
        }
        
        public static string PropertyTempSimulationValue {
            get {
                return GetResourceManager().GetString("PropertyTempSimulationValue", _culture);
            }
        }
        
        public static string PropertyUnderloadDetection0Enable {
            get {
                return GetResourceManager().GetString("PropertyUnderloadDetection0Enable", _culture);
            }
        }
        
        public static string PropertyWebServiceHost {
            get {
                return GetResourceManager().GetString("PropertyWebServiceHost", _culture);
            }
        }
        
        public static string PropertyWebServicePath {
            get {
                return GetResourceManager().GetString("PropertyWebServicePath", _culture);
            }
        }
        
        public static string PropertyWebServicePort {
            get {
                return GetResourceManager().GetString("PropertyWebServicePort", _culture);
            }
        }
        
        public static string PropertyWebServiceUrl {
            get {
                return GetResourceManager().GetString("PropertyWebServiceUrl", _culture);
            }
        }
    }
}
