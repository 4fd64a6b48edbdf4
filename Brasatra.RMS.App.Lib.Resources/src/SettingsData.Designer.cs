namespace Brasatra.RMS.App.Lib.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class SettingsData {
        
        private static global::System.Resources.ResourceManager _resmgr;
        
        private static global::System.Globalization.CultureInfo _culture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SettingsData() {
        }
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        private static global::System.Resources.ResourceManager GetResourceManager()
        {
            if (object.ReferenceEquals(_resmgr, null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Brasatra.RMS.App.Lib.Resources.SettingsData", typeof(SettingsData).Assembly);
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
        
        public static string CategoryDialog {
            get {
                return GetResourceManager().GetString("CategoryDialog", _culture);
            }
        }
        
        public static string CategoryDisplay {
            get {
                return GetResourceManager().GetString("CategoryDisplay", _culture);
            }
        }
        
        public static string CategoryHistory {
            get {
                return GetResourceManager().GetString("CategoryHistory", _culture);
            }
        }
        
        public static string CategoryLanguage {
            get {
                return GetResourceManager().GetString("CategoryLanguage", _culture);
            }
        }
        
        public static string CategoryNetwork {
            get {
                return GetResourceManager().GetString("CategoryNetwork", _culture);
            }
        }
        
        public static string CategoryTrend {
            get {
                return GetResourceManager().GetString("CategoryTrend", _culture);
            }
        }
        
        public static string CategoryUnits {
            get {
                return GetResourceManager().GetString("CategoryUnits", _culture);
            }
        }
        
        public static string Common_SystemLanguage {
            get {
                return GetResourceManager().GetString("Common.SystemLanguage", _culture);
            }
        }
        
        public static string eCO2UnitPercent {
            get {
                return GetResourceManager().GetString("eCO2UnitPercent", _culture);
            }
        }
        
        public static string eCO2UnitPPM {
            get {
                return GetResourceManager().GetString("eCO2UnitPPM", _culture);
            }
        }
        
        public static string eDiffPressureUnitgcm2 {
            get {
                return GetResourceManager().GetString("eDiffPressureUnitgcm2", _culture);
            }
        }
        
        public static string eDiffPressureUnitinH2O {
            get {
                return GetResourceManager().GetString("eDiffPressureUnitinH2O", _culture);
            }
        }
        
        public static string eDiffPressureUnitmBar {
            get {
                return GetResourceManager().GetString("eDiffPressureUnitmBar", _culture);
            }
        }
        
        public static string eDiffPressureUnitmmH2O {
            get {
                return GetResourceManager().GetString("eDiffPressureUnitmmH2O", _culture);
            }
        }
        
        public static string eDiffPressureUnitmmHg {
            get {
                return GetResourceManager().GetString("eDiffPressureUnitmmHg", _culture);
            }
        }
        
        public static string eDiffPressureUnitmPSI {
            get {
                return GetResourceManager().GetString("eDiffPressureUnitmPSI", _culture);
            }
        }
        
        public static string eDiffPressureUnitPa {
            get {
                return GetResourceManager().GetString("eDiffPressureUnitPa", _culture);
            }
        }
        
        public static string eDiffPressureUnitTorr {
            get {
                return GetResourceManager().GetString("eDiffPressureUnitTorr", _culture);
            }
        }
        
        public static string eKeepHistoryDurationHour1 {
            get {
                return GetResourceManager().GetString("eKeepHistoryDurationHour1", _culture);
            }
        }
        
        public static string eKeepHistoryDurationHour24 {
            get {
                return GetResourceManager().GetString("eKeepHistoryDurationHour24", _culture);
            }
        }
        
        public static string eKeepHistoryDurationHour4 {
            get {
                return GetResourceManager().GetString("eKeepHistoryDurationHour4", _culture);
            }
        }
        
        public static string eKeepHistoryDurationHour8 {
            get {
                return GetResourceManager().GetString("eKeepHistoryDurationHour8", _culture);
            }
        }
        
        public static string eKeepHistoryDurationMin15 {
            get {
                return GetResourceManager().GetString("eKeepHistoryDurationMin15", _culture);
            }
        }
        
        public static string eKeepHistoryDurationMin30 {
            get {
                return GetResourceManager().GetString("eKeepHistoryDurationMin30", _culture);
            }
        }
        
        public static string eKeepHistoryDurationMin5 {
            get {
                return GetResourceManager().GetString("eKeepHistoryDurationMin5", _culture);
            }
        }
        
        public static string ePressureUnithPa {
            get {
                return GetResourceManager().GetString("ePressureUnithPa", _culture);
            }
        }
        
        public static string ePressureUnitinHG {
            get {
                return GetResourceManager().GetString("ePressureUnitinHG", _culture);
            }
        }
        
        public static string ePressureUnitPa {
            get {
                return GetResourceManager().GetString("ePressureUnitPa", _culture);
            }
        }
        
        public static string ePressureUnitPSI {
            get {
                return GetResourceManager().GetString("ePressureUnitPSI", _culture);
            }
        }
        
        public static string eTempUnitCelsius {
            get {
                return GetResourceManager().GetString("eTempUnitCelsius", _culture);
            }
        }
        
        public static string eTempUnitFahrenheit {
            get {
                return GetResourceManager().GetString("eTempUnitFahrenheit", _culture);
            }
        }
        
        public static string PropertyAppLanguage {
            get {
                return GetResourceManager().GetString("PropertyAppLanguage", _culture);
            }
        }
        
        public static string PropertyAutoConfirmDialogWarnConnectSoftApLoseInternet {
            get {
                return GetResourceManager().GetString("PropertyAutoConfirmDialogWarnConnectSoftApLoseInternet", _culture);
            }
        }
        
        public static string PropertyAutoConfirmDialogWifiScanFailed {
            get {
                return GetResourceManager().GetString("PropertyAutoConfirmDialogWifiScanFailed", _culture);
            }
        }
        
        public static string PropertyCO2Unit {
            get {
                return GetResourceManager().GetString("PropertyCO2Unit", _culture);
            }
        }
        
        public static string PropertyDecimals {
            get {
                return GetResourceManager().GetString("PropertyDecimals", _culture);
            }
        }
        
        public static string PropertyDiffPressureUnit {
            get {
                return GetResourceManager().GetString("PropertyDiffPressureUnit", _culture);
            }
        }
        
        public static string PropertyHumiUnit {
            get {
                return GetResourceManager().GetString("PropertyHumiUnit", _culture);
            }
        }
        
        public static string PropertyKeepHistoryDuration {
            get {
                return GetResourceManager().GetString("PropertyKeepHistoryDuration", _culture);
            }
        }
        
        public static string PropertyPressureUnit {
            get {
                return GetResourceManager().GetString("PropertyPressureUnit", _culture);
            }
        }
        
        public static string PropertyTempUnit {
            get {
                return GetResourceManager().GetString("PropertyTempUnit", _culture);
            }
        }
        
        public static string PropertyTrendDurationMinutes {
            get {
                return GetResourceManager().GetString("PropertyTrendDurationMinutes", _culture);
            }
        }
        
        public static string PropertyTrendStability {
            get {
                return GetResourceManager().GetString("PropertyTrendStability", _culture);
            }
        }
    }
}
