namespace Brasatra.RMS.App.Lib.Resources {
    using System;
    
    
    /// <summary>
    ///   Eine stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um einen Member hinzuzufügen oder zu entfernen, bearbeiten Sie die .ResX-Datei und führen Sie dann ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class App {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal App() {
        }
        
        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Brasatra.RMS.App.Lib.Resources.App", typeof(App).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen Threads für alle
        ///   Ressourcenzuordnungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Acquire ähnelt.
        /// </summary>
        public static string Adjust_Acquire {
            get {
                return ResourceManager.GetString("Adjust.Acquire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Acquired ähnelt.
        /// </summary>
        public static string Adjust_Acquired {
            get {
                return ResourceManager.GetString("Adjust.Acquired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Acquired points ähnelt.
        /// </summary>
        public static string Adjust_AcquiredPoints {
            get {
                return ResourceManager.GetString("Adjust.AcquiredPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to acquire points. Please retry or adjust sensor manually. ähnelt.
        /// </summary>
        public static string Adjust_AcquireError {
            get {
                return ResourceManager.GetString("Adjust.AcquireError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Successfully acquired points. ähnelt.
        /// </summary>
        public static string Adjust_AcquireSuccess {
            get {
                return ResourceManager.GetString("Adjust.AcquireSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Adjust ähnelt.
        /// </summary>
        public static string Adjust_Adjust {
            get {
                return ResourceManager.GetString("Adjust.Adjust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to adjust sensor. Please retry adjusting. ähnelt.
        /// </summary>
        public static string Adjust_AdjustError {
            get {
                return ResourceManager.GetString("Adjust.AdjustError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Adjust info ähnelt.
        /// </summary>
        public static string Adjust_Adjustinfo {
            get {
                return ResourceManager.GetString("Adjust.Adjustinfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Successfully adjusted sensor ähnelt.
        /// </summary>
        public static string Adjust_AdjustSuccess {
            get {
                return ResourceManager.GetString("Adjust.AdjustSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Delete all ähnelt.
        /// </summary>
        public static string Adjust_DeleteAll {
            get {
                return ResourceManager.GetString("Adjust.DeleteAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to delete all points. Please retry or adjust sensor manually. ähnelt.
        /// </summary>
        public static string Adjust_DeleteAllAcquiredError {
            get {
                return ResourceManager.GetString("Adjust.DeleteAllAcquiredError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Successfully deleted all points. ähnelt.
        /// </summary>
        public static string Adjust_DeleteAllAcquiredSuccess {
            get {
                return ResourceManager.GetString("Adjust.DeleteAllAcquiredSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Delete all acquired values ähnelt.
        /// </summary>
        public static string Adjust_DeleteAllAcquiredTooltip {
            get {
                return ResourceManager.GetString("Adjust.DeleteAllAcquiredTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Delete last ähnelt.
        /// </summary>
        public static string Adjust_DeleteLast {
            get {
                return ResourceManager.GetString("Adjust.DeleteLast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to delete last point. Please retry or adjust sensor manually. ähnelt.
        /// </summary>
        public static string Adjust_DeleteLastAcquiredError {
            get {
                return ResourceManager.GetString("Adjust.DeleteLastAcquiredError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Successfully deleted last point. ähnelt.
        /// </summary>
        public static string Adjust_DeleteLastAcquiredSuccess {
            get {
                return ResourceManager.GetString("Adjust.DeleteLastAcquiredSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Delete last acquired value ähnelt.
        /// </summary>
        public static string Adjust_DeleteLastAcquiredTooltip {
            get {
                return ResourceManager.GetString("Adjust.DeleteLastAcquiredTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Difference ähnelt.
        /// </summary>
        public static string Adjust_Difference {
            get {
                return ResourceManager.GetString("Adjust.Difference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Factory adjust info ähnelt.
        /// </summary>
        public static string Adjust_FactoryAdjust {
            get {
                return ResourceManager.GetString("Adjust.FactoryAdjust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die 5 values acquired already! ähnelt.
        /// </summary>
        public static string Adjust_MaxAcquireCountError {
            get {
                return ResourceManager.GetString("Adjust.MaxAcquireCountError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Measured ähnelt.
        /// </summary>
        public static string Adjust_Measured {
            get {
                return ResourceManager.GetString("Adjust.Measured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Entered data not available. Please press read adjust info first! ähnelt.
        /// </summary>
        public static string Adjust_NoAdjustInfo {
            get {
                return ResourceManager.GetString("Adjust.NoAdjustInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No device selected! Please enter a device tag. ähnelt.
        /// </summary>
        public static string Adjust_NoDeviceSelected {
            get {
                return ResourceManager.GetString("Adjust.NoDeviceSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No factory adjust info available. Possibly the sensor cannot be adjusted.
        ///Please ask service or sales engineer for further information. ähnelt.
        /// </summary>
        public static string Adjust_NoFactoryAdjust {
            get {
                return ResourceManager.GetString("Adjust.NoFactoryAdjust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No parameter selected. Please select a parameter. ähnelt.
        /// </summary>
        public static string Adjust_NoParameterSelected {
            get {
                return ResourceManager.GetString("Adjust.NoParameterSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No user adjustment! ähnelt.
        /// </summary>
        public static string Adjust_NoUserAdjust {
            get {
                return ResourceManager.GetString("Adjust.NoUserAdjust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No values acquired! ähnelt.
        /// </summary>
        public static string Adjust_NoValuesAcquiredError {
            get {
                return ResourceManager.GetString("Adjust.NoValuesAcquiredError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Parameter ähnelt.
        /// </summary>
        public static string Adjust_Parameter {
            get {
                return ResourceManager.GetString("Adjust.Parameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to read adjust info. Please retry or adjust properties manually. ähnelt.
        /// </summary>
        public static string Adjust_ReadAdjustInfoError {
            get {
                return ResourceManager.GetString("Adjust.ReadAdjustInfoError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Successfully read adjust info ähnelt.
        /// </summary>
        public static string Adjust_ReadAdjustInfoSuccess {
            get {
                return ResourceManager.GetString("Adjust.ReadAdjustInfoSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Read current adjust info ähnelt.
        /// </summary>
        public static string Adjust_ReadAdjustInfoTooltip {
            get {
                return ResourceManager.GetString("Adjust.ReadAdjustInfoTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Invalid reference value. Must be float or percent value!
        ///
        ///Examples:
        ///- 0.20%
        ///- 4,00m
        ///- 123.1 ähnelt.
        /// </summary>
        public static string Adjust_ReferenceInvalid {
            get {
                return ResourceManager.GetString("Adjust.ReferenceInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Entered reference out of allowed adjust limits! Please check input and retry. ähnelt.
        /// </summary>
        public static string Adjust_ReferenceOutOfLimits {
            get {
                return ResourceManager.GetString("Adjust.ReferenceOutOfLimits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reference ähnelt.
        /// </summary>
        public static string Adjust_ReferenceValue {
            get {
                return ResourceManager.GetString("Adjust.ReferenceValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Refresh ähnelt.
        /// </summary>
        public static string Adjust_Refresh {
            get {
                return ResourceManager.GetString("Adjust.Refresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset ähnelt.
        /// </summary>
        public static string Adjust_Reset {
            get {
                return ResourceManager.GetString("Adjust.Reset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to reset user adjustment. Please retry. ähnelt.
        /// </summary>
        public static string Adjust_ResetAdjustError {
            get {
                return ResourceManager.GetString("Adjust.ResetAdjustError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Successfully reset user adjustment. ähnelt.
        /// </summary>
        public static string Adjust_ResetAdjustSuccess {
            get {
                return ResourceManager.GetString("Adjust.ResetAdjustSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset user adjustment to factory adjustment ähnelt.
        /// </summary>
        public static string Adjust_ResetAdjustTooltip {
            get {
                return ResourceManager.GetString("Adjust.ResetAdjustTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Trend ähnelt.
        /// </summary>
        public static string Adjust_Trend {
            get {
                return ResourceManager.GetString("Adjust.Trend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die User adjust info ähnelt.
        /// </summary>
        public static string Adjust_UserAdjust {
            get {
                return ResourceManager.GetString("Adjust.UserAdjust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alarm zones ähnelt.
        /// </summary>
        public static string Chart_ToolAlarmZones {
            get {
                return ResourceManager.GetString("Chart.ToolAlarmZones", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Export csv data ähnelt.
        /// </summary>
        public static string Chart_ToolCsvExport {
            get {
                return ResourceManager.GetString("Chart.ToolCsvExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die About ähnelt.
        /// </summary>
        public static string Common_About {
            get {
                return ResourceManager.GetString("Common.About", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die About RMS App ähnelt.
        /// </summary>
        public static string Common_AboutRmsApp {
            get {
                return ResourceManager.GetString("Common.AboutRmsApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Add ähnelt.
        /// </summary>
        public static string Common_Add {
            get {
                return ResourceManager.GetString("Common.Add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Added ähnelt.
        /// </summary>
        public static string Common_Added {
            get {
                return ResourceManager.GetString("Common.Added", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Address ähnelt.
        /// </summary>
        public static string Common_Address {
            get {
                return ResourceManager.GetString("Common.Address", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Add to RMS ähnelt.
        /// </summary>
        public static string Common_AddtoRMS {
            get {
                return ResourceManager.GetString("Common.AddtoRMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Adjust ähnelt.
        /// </summary>
        public static string Common_Adjust {
            get {
                return ResourceManager.GetString("Common.Adjust", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alarm Limit ähnelt.
        /// </summary>
        public static string Common_AlarmLimit {
            get {
                return ResourceManager.GetString("Common.AlarmLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cancel ähnelt.
        /// </summary>
        public static string Common_Cancel {
            get {
                return ResourceManager.GetString("Common.Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Caution: Please do not make any changes in Brasatra Monitoring System or on logger or any other device until the change device address is completed. ähnelt.
        /// </summary>
        public static string Common_CCDWarning {
            get {
                return ResourceManager.GetString("Common.CCDWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die changing ähnelt.
        /// </summary>
        public static string Common_Changing {
            get {
                return ResourceManager.GetString("Common.Changing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Close ähnelt.
        /// </summary>
        public static string Common_Close {
            get {
                return ResourceManager.GetString("Common.Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The device cannot communicate with the configured Wi-Fi network. Verify the Wi-Fi credentials and signal coverage, then try again. ähnelt.
        /// </summary>
        public static string Common_CommunicationError {
            get {
                return ResourceManager.GetString("Common.CommunicationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Configuration ähnelt.
        /// </summary>
        public static string Common_Configuration {
            get {
                return ResourceManager.GetString("Common.Configuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connected to Devices Wireless Network ähnelt.
        /// </summary>
        public static string Common_ConnectedToDevicesWirelessNetwork {
            get {
                return ResourceManager.GetString("Common.ConnectedToDevicesWirelessNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connected to wireless network ähnelt.
        /// </summary>
        public static string Common_ConnectedToWirelessNetwork {
            get {
                return ResourceManager.GetString("Common.ConnectedToWirelessNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connected to Wi-Fi: {0} ähnelt.
        /// </summary>
        public static string Common_ConnectedWifiSsid {
            get {
                return ResourceManager.GetString("Common.ConnectedWifiSsid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connecting to device access point ähnelt.
        /// </summary>
        public static string Common_ConnectingSoftAp {
            get {
                return ResourceManager.GetString("Common.ConnectingSoftAp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Automatic connection to device access point failed. Please retry and check permissions. Or connect the device&apos;s access point {0} with password {1} manually. ähnelt.
        /// </summary>
        public static string Common_ConnectingSoftApFailed {
            get {
                return ResourceManager.GetString("Common.ConnectingSoftApFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connection ähnelt.
        /// </summary>
        public static string Common_Connection {
            get {
                return ResourceManager.GetString("Common.Connection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connection: failed ähnelt.
        /// </summary>
        public static string Common_ConnectionFailed {
            get {
                return ResourceManager.GetString("Common.ConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connection with logger ähnelt.
        /// </summary>
        public static string Common_ConnectionWithLogger {
            get {
                return ResourceManager.GetString("Common.ConnectionWithLogger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Datasheet ähnelt.
        /// </summary>
        public static string Common_Datasheet {
            get {
                return ResourceManager.GetString("Common.Datasheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error accessing database. Application and device operation might be limited. ähnelt.
        /// </summary>
        public static string Common_DbAccessError {
            get {
                return ResourceManager.GetString("Common.DbAccessError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device ähnelt.
        /// </summary>
        public static string Common_Device {
            get {
                return ResourceManager.GetString("Common.Device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device offline ähnelt.
        /// </summary>
        public static string Common_DeviceOffline {
            get {
                return ResourceManager.GetString("Common.DeviceOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Disconnect ähnelt.
        /// </summary>
        public static string Common_Disconnect {
            get {
                return ResourceManager.GetString("Common.Disconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Do not display anymore ähnelt.
        /// </summary>
        public static string Common_DoNotDisplayAnymore {
            get {
                return ResourceManager.GetString("Common.DoNotDisplayAnymore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die An error has occured! ähnelt.
        /// </summary>
        public static string Common_ErrorOccured {
            get {
                return ResourceManager.GetString("Common.ErrorOccured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sorry an error occured while sending feedback. Please contact support. ähnelt.
        /// </summary>
        public static string Common_ErrorSendFeedback {
            get {
                return ResourceManager.GetString("Common.ErrorSendFeedback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Extras ähnelt.
        /// </summary>
        public static string Common_Extras {
            get {
                return ResourceManager.GetString("Common.Extras", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Filter ähnelt.
        /// </summary>
        public static string Common_Filter {
            get {
                return ResourceManager.GetString("Common.Filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Forum ähnelt.
        /// </summary>
        public static string Common_Forum {
            get {
                return ResourceManager.GetString("Common.Forum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Help ähnelt.
        /// </summary>
        public static string Common_Help {
            get {
                return ResourceManager.GetString("Common.Help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Firmware file could not be read. Invalid file id: {0} ähnelt.
        /// </summary>
        public static string Common_InvalidFirmwareFileId {
            get {
                return ResourceManager.GetString("Common.InvalidFirmwareFileId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Firmware file could not be read. Invalid file name: {0} ähnelt.
        /// </summary>
        public static string Common_InvalidFirmwareFileName {
            get {
                return ResourceManager.GetString("Common.InvalidFirmwareFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ip Address ähnelt.
        /// </summary>
        public static string Common_IpAddress {
            get {
                return ResourceManager.GetString("Common.IpAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LAN ähnelt.
        /// </summary>
        public static string Common_Lan {
            get {
                return ResourceManager.GetString("Common.Lan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Location ähnelt.
        /// </summary>
        public static string Common_Location {
            get {
                return ResourceManager.GetString("Common.Location", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Logfile ähnelt.
        /// </summary>
        public static string Common_Logfile {
            get {
                return ResourceManager.GetString("Common.Logfile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die MAC ähnelt.
        /// </summary>
        public static string Common_MAC {
            get {
                return ResourceManager.GetString("Common.MAC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Measurement ähnelt.
        /// </summary>
        public static string Common_Measurement {
            get {
                return ResourceManager.GetString("Common.Measurement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No ähnelt.
        /// </summary>
        public static string Common_No {
            get {
                return ResourceManager.GetString("Common.No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No data ähnelt.
        /// </summary>
        public static string Common_NoData {
            get {
                return ResourceManager.GetString("Common.NoData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No Data Available ähnelt.
        /// </summary>
        public static string Common_NoDataAvailable {
            get {
                return ResourceManager.GetString("Common.NoDataAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No device selected. ähnelt.
        /// </summary>
        public static string Common_NoDeviceSelected {
            get {
                return ResourceManager.GetString("Common.NoDeviceSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Not connected to Wifi. ähnelt.
        /// </summary>
        public static string Common_NotConnectedToWirelessNetwork {
            get {
                return ResourceManager.GetString("Common.NotConnectedToWirelessNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Nothing found. ähnelt.
        /// </summary>
        public static string Common_NothingFound {
            get {
                return ResourceManager.GetString("Common.NothingFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die OK ähnelt.
        /// </summary>
        public static string Common_Ok {
            get {
                return ResourceManager.GetString("Common.Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Online manual ähnelt.
        /// </summary>
        public static string Common_OnlineManual {
            get {
                return ResourceManager.GetString("Common.OnlineManual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Open in browser ähnelt.
        /// </summary>
        public static string Common_OpenInBrowser {
            get {
                return ResourceManager.GetString("Common.OpenInBrowser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pair RF ähnelt.
        /// </summary>
        public static string Common_PairRf {
            get {
                return ResourceManager.GetString("Common.PairRf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Press &apos;Connect&apos; for connecting with device. You will disconnect from internet until closing the device&apos;s software. ähnelt.
        /// </summary>
        public static string Common_PressButtonForSoftAp {
            get {
                return ResourceManager.GetString("Common.PressButtonForSoftAp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die QR code ähnelt.
        /// </summary>
        public static string Common_QrCode {
            get {
                return ResourceManager.GetString("Common.QrCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Really leave the page and disconnect from device access point? ähnelt.
        /// </summary>
        public static string Common_QuestionDisconnectSoftApOnLeave {
            get {
                return ResourceManager.GetString("Common.QuestionDisconnectSoftApOnLeave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Quick setup guide ähnelt.
        /// </summary>
        public static string Common_QuickSetupGuide {
            get {
                return ResourceManager.GetString("Common.QuickSetupGuide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Read ähnelt.
        /// </summary>
        public static string Common_Read {
            get {
                return ResourceManager.GetString("Common.Read", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die reading ähnelt.
        /// </summary>
        public static string Common_Reading {
            get {
                return ResourceManager.GetString("Common.Reading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Read successful ähnelt.
        /// </summary>
        public static string Common_ReadSuccess {
            get {
                return ResourceManager.GetString("Common.ReadSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reload application ähnelt.
        /// </summary>
        public static string Common_ReloadApplication {
            get {
                return ResourceManager.GetString("Common.ReloadApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Request support ähnelt.
        /// </summary>
        public static string Common_RequestSupport {
            get {
                return ResourceManager.GetString("Common.RequestSupport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset ähnelt.
        /// </summary>
        public static string Common_Reset {
            get {
                return ResourceManager.GetString("Common.Reset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset failed ähnelt.
        /// </summary>
        public static string Common_ResetFailed {
            get {
                return ResourceManager.GetString("Common.ResetFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please press &apos;Reset&apos; to reset the device&apos;s WLAN configuration. The device will stay connected to internet and will be in progress until entering reset mode. ähnelt.
        /// </summary>
        public static string Common_ResetPrompt {
            get {
                return ResourceManager.GetString("Common.ResetPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please press &apos;Reset&apos; to reset the device&apos;s WLAN configuration. The device will start to create its own access point for the next 10 minutes and you will disconnect from internet until closing the device&apos;s software. ähnelt.
        /// </summary>
        public static string Common_ResetPromptSoftAp {
            get {
                return ResourceManager.GetString("Common.ResetPromptSoftAp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset successful ähnelt.
        /// </summary>
        public static string Common_ResetSuccess {
            get {
                return ResourceManager.GetString("Common.ResetSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Reset Wifi ähnelt.
        /// </summary>
        public static string Common_ResetWifi {
            get {
                return ResourceManager.GetString("Common.ResetWifi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Retry ähnelt.
        /// </summary>
        public static string Common_Retry {
            get {
                return ResourceManager.GetString("Common.Retry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RMS online ähnelt.
        /// </summary>
        public static string Common_RmsOnline {
            get {
                return ResourceManager.GetString("Common.RmsOnline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RMS Pairing ähnelt.
        /// </summary>
        public static string Common_RmsPairing {
            get {
                return ResourceManager.GetString("Common.RmsPairing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RMS Setup ähnelt.
        /// </summary>
        public static string Common_RmsSetup {
            get {
                return ResourceManager.GetString("Common.RmsSetup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scan ip address ähnelt.
        /// </summary>
        public static string Common_ScanIp {
            get {
                return ResourceManager.GetString("Common.ScanIp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scan LAN ähnelt.
        /// </summary>
        public static string Common_ScanLan {
            get {
                return ResourceManager.GetString("Common.ScanLan", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scan QR code ähnelt.
        /// </summary>
        public static string Common_ScanQrCode {
            get {
                return ResourceManager.GetString("Common.ScanQrCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scan USB ähnelt.
        /// </summary>
        public static string Common_ScanUsb {
            get {
                return ResourceManager.GetString("Common.ScanUsb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scan Wifi environment ähnelt.
        /// </summary>
        public static string Common_ScanWifi {
            get {
                return ResourceManager.GetString("Common.ScanWifi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search by device serial ähnelt.
        /// </summary>
        public static string Common_SearchByDeviceSerial {
            get {
                return ResourceManager.GetString("Common.SearchByDeviceSerial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search device ähnelt.
        /// </summary>
        public static string Common_SearchDevice {
            get {
                return ResourceManager.GetString("Common.SearchDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Searching ähnelt.
        /// </summary>
        public static string Common_Searching {
            get {
                return ResourceManager.GetString("Common.Searching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Search on specific ip address ähnelt.
        /// </summary>
        public static string Common_SearchOnSpecificIpAddress {
            get {
                return ResourceManager.GetString("Common.SearchOnSpecificIpAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select file ähnelt.
        /// </summary>
        public static string Common_SelectFile {
            get {
                return ResourceManager.GetString("Common.SelectFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Serial ähnelt.
        /// </summary>
        public static string Common_Serial {
            get {
                return ResourceManager.GetString("Common.Serial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Settings ähnelt.
        /// </summary>
        public static string Common_Settings {
            get {
                return ResourceManager.GetString("Common.Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sorry, something went wrong. Please close and retry the application. Visit our forum or send the error logs to our support if you need help! ähnelt.
        /// </summary>
        public static string Common_SorrySomethingWentWrong {
            get {
                return ResourceManager.GetString("Common.SorrySomethingWentWrong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stay connected ähnelt.
        /// </summary>
        public static string Common_StayConnected {
            get {
                return ResourceManager.GetString("Common.StayConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Support ähnelt.
        /// </summary>
        public static string Common_Support {
            get {
                return ResourceManager.GetString("Common.Support", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Switch value ähnelt.
        /// </summary>
        public static string Common_SwitchValue {
            get {
                return ResourceManager.GetString("Common.SwitchValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to switch value. Operation is active or device is in offline mode. ähnelt.
        /// </summary>
        public static string Common_SwitchValueFailed {
            get {
                return ResourceManager.GetString("Common.SwitchValueFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Value toggled successfully. ähnelt.
        /// </summary>
        public static string Common_SwitchValueSuccess {
            get {
                return ResourceManager.GetString("Common.SwitchValueSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Time deviation ähnelt.
        /// </summary>
        public static string Common_TimeDeviation {
            get {
                return ResourceManager.GetString("Common.TimeDeviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The firmware file is not supported for this device. Please download a supported version and retry. ähnelt.
        /// </summary>
        public static string Common_UnsupportedDeviceFirmware {
            get {
                return ResourceManager.GetString("Common.UnsupportedDeviceFirmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Update ähnelt.
        /// </summary>
        public static string Common_Update {
            get {
                return ResourceManager.GetString("Common.Update", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The selected firmware update file is not supported. You need to use a file with the filename { ähnelt.
        /// </summary>
        public static string Common_UpdateByFirmwareFileNotSupported {
            get {
                return ResourceManager.GetString("Common.UpdateByFirmwareFileNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Update FW ähnelt.
        /// </summary>
        public static string Common_UpdateFw {
            get {
                return ResourceManager.GetString("Common.UpdateFw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die USB ähnelt.
        /// </summary>
        public static string Common_USB {
            get {
                return ResourceManager.GetString("Common.USB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Version ähnelt.
        /// </summary>
        public static string Common_Version {
            get {
                return ResourceManager.GetString("Common.Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Videos ähnelt.
        /// </summary>
        public static string Common_Videos {
            get {
                return ResourceManager.GetString("Common.Videos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Warning ähnelt.
        /// </summary>
        public static string Common_WarningLimit {
            get {
                return ResourceManager.GetString("Common.WarningLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please note: You&apos;ll disconnect from internet during editing in device access point mode! ähnelt.
        /// </summary>
        public static string Common_WarningLoseInternetOnSoftApConnection {
            get {
                return ResourceManager.GetString("Common.WarningLoseInternetOnSoftApConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Web GUI ähnelt.
        /// </summary>
        public static string Common_WebGui {
            get {
                return ResourceManager.GetString("Common.WebGui", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wifi ähnelt.
        /// </summary>
        public static string Common_Wifi {
            get {
                return ResourceManager.GetString("Common.Wifi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please do not touch the device during initialization ... ähnelt.
        /// </summary>
        public static string Common_WifiInit {
            get {
                return ResourceManager.GetString("Common.WifiInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Write ähnelt.
        /// </summary>
        public static string Common_Write {
            get {
                return ResourceManager.GetString("Common.Write", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The device appears to be write-protected. Enable configuration mode on the device and try again. ähnelt.
        /// </summary>
        public static string Common_WriteProtected {
            get {
                return ResourceManager.GetString("Common.WriteProtected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The device is already paired. Please press &apos;StOP&apos; for stopping RF communication before starting next pairing. ähnelt.
        /// </summary>
        public static string Common_WriteProtectedPaired {
            get {
                return ResourceManager.GetString("Common.WriteProtectedPaired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Write successful ähnelt.
        /// </summary>
        public static string Common_WriteSuccess {
            get {
                return ResourceManager.GetString("Common.WriteSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Write Wifi ähnelt.
        /// </summary>
        public static string Common_WriteWifi {
            get {
                return ResourceManager.GetString("Common.WriteWifi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die changing ähnelt.
        /// </summary>
        public static string Common_Writing {
            get {
                return ResourceManager.GetString("Common.Writing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wrong device type. ähnelt.
        /// </summary>
        public static string Common_WrongDevice {
            get {
                return ResourceManager.GetString("Common.WrongDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Yes ähnelt.
        /// </summary>
        public static string Common_Yes {
            get {
                return ResourceManager.GetString("Common.Yes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Access denied. ähnelt.
        /// </summary>
        public static string Connection_AccessDenied {
            get {
                return ResourceManager.GetString("Connection.AccessDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Adding device ähnelt.
        /// </summary>
        public static string Connection_AddingDevice {
            get {
                return ResourceManager.GetString("Connection.AddingDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Add To RMS ähnelt.
        /// </summary>
        public static string Connection_AddToRms {
            get {
                return ResourceManager.GetString("Connection.AddToRms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alarm schema ähnelt.
        /// </summary>
        public static string Connection_AlarmSchema {
            get {
                return ResourceManager.GetString("Connection.AlarmSchema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connecting ähnelt.
        /// </summary>
        public static string Connection_Connecting {
            get {
                return ResourceManager.GetString("Connection.Connecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connecting to RMS ähnelt.
        /// </summary>
        public static string Connection_ConnectingToRms {
            get {
                return ResourceManager.GetString("Connection.ConnectingToRms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device successfully added to RMS. ähnelt.
        /// </summary>
        public static string Connection_DeviceAdded {
            get {
                return ResourceManager.GetString("Connection.DeviceAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error while communicating with the device. Please retry. ähnelt.
        /// </summary>
        public static string Connection_DeviceCommunicationError {
            get {
                return ResourceManager.GetString("Connection.DeviceCommunicationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device name ähnelt.
        /// </summary>
        public static string Connection_DeviceName {
            get {
                return ResourceManager.GetString("Connection.DeviceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device not found. Please check device is switched on and selected interface is enabled. ähnelt.
        /// </summary>
        public static string Connection_DeviceNotFound {
            get {
                return ResourceManager.GetString("Connection.DeviceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device write protected.
        ///Please set device into configuration mode! (Set write lock to off) ähnelt.
        /// </summary>
        public static string Connection_DeviceWriteProtected {
            get {
                return ResourceManager.GetString("Connection.DeviceWriteProtected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die An error has occured ähnelt.
        /// </summary>
        public static string Connection_ErrorOccured {
            get {
                return ResourceManager.GetString("Connection.ErrorOccured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Group ähnelt.
        /// </summary>
        public static string Connection_Group {
            get {
                return ResourceManager.GetString("Connection.Group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Interval ähnelt.
        /// </summary>
        public static string Connection_Interval {
            get {
                return ResourceManager.GetString("Connection.Interval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Increased logging interval may limit battery lifetime of device.
        ///Attention: If device does not support smaller intervals, it will take the next value available. ähnelt.
        /// </summary>
        public static string Connection_IntervallLimited {
            get {
                return ResourceManager.GetString("Connection.IntervallLimited", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Invalid logging interval. Allowed values are from 1 - 216.000 seconds (10 sec == 100 ms). ähnelt.
        /// </summary>
        public static string Connection_InvalidIntervall {
            get {
                return ResourceManager.GetString("Connection.InvalidIntervall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Invalid username or password! ähnelt.
        /// </summary>
        public static string Connection_LoginError {
            get {
                return ResourceManager.GetString("Connection.LoginError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die MP ähnelt.
        /// </summary>
        public static string Connection_Mp {
            get {
                return ResourceManager.GetString("Connection.Mp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Measuring point name ähnelt.
        /// </summary>
        public static string Connection_MpName {
            get {
                return ResourceManager.GetString("Connection.MpName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Name ähnelt.
        /// </summary>
        public static string Connection_Name {
            get {
                return ResourceManager.GetString("Connection.Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Network server connection problem ähnelt.
        /// </summary>
        public static string Connection_NetworkServerConnectionError {
            get {
                return ResourceManager.GetString("Connection.NetworkServerConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die First reset the monitoring system to factory defaults. ähnelt.
        /// </summary>
        public static string Connection_NetworkServerConnectionErrorText {
            get {
                return ResourceManager.GetString("Connection.NetworkServerConnectionErrorText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Alarm schema ähnelt.
        /// </summary>
        public static string Connection_NoAlarmSchema {
            get {
                return ResourceManager.GetString("Connection.NoAlarmSchema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No device name entered. ähnelt.
        /// </summary>
        public static string Connection_NoDeviceNameEntered {
            get {
                return ResourceManager.GetString("Connection.NoDeviceNameEntered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No device selected. ähnelt.
        /// </summary>
        public static string Connection_NoDeviceSelected {
            get {
                return ResourceManager.GetString("Connection.NoDeviceSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No group selected. ähnelt.
        /// </summary>
        public static string Connection_NoGroupSelected {
            get {
                return ResourceManager.GetString("Connection.NoGroupSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No intervall entered. ähnelt.
        /// </summary>
        public static string Connection_NoIntervalEntered {
            get {
                return ResourceManager.GetString("Connection.NoIntervalEntered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No MP exist. ähnelt.
        /// </summary>
        public static string Connection_NoMpExist {
            get {
                return ResourceManager.GetString("Connection.NoMpExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No measuring point name entered. ähnelt.
        /// </summary>
        public static string Connection_NoMpNameEntered {
            get {
                return ResourceManager.GetString("Connection.NoMpNameEntered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No RMS help link. ähnelt.
        /// </summary>
        public static string Connection_NoRmsHelpLink {
            get {
                return ResourceManager.GetString("Connection.NoRmsHelpLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No RMS selected. ähnelt.
        /// </summary>
        public static string Connection_NoRmsSelected {
            get {
                return ResourceManager.GetString("Connection.NoRmsSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No WiFi help link. ähnelt.
        /// </summary>
        public static string Connection_NoWifiHelpLink {
            get {
                return ResourceManager.GetString("Connection.NoWifiHelpLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No Wifi selected. ähnelt.
        /// </summary>
        public static string Connection_NoWifiSelected {
            get {
                return ResourceManager.GetString("Connection.NoWifiSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pairing aborted. Please retry. ähnelt.
        /// </summary>
        public static string Connection_PairingAborted {
            get {
                return ResourceManager.GetString("Connection.PairingAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pairing error ähnelt.
        /// </summary>
        public static string Connection_PairingError {
            get {
                return ResourceManager.GetString("Connection.PairingError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pair To RMS ähnelt.
        /// </summary>
        public static string Connection_PairToRms {
            get {
                return ResourceManager.GetString("Connection.PairToRms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Press &apos;Start&apos; to actually start pairing. ähnelt.
        /// </summary>
        public static string Connection_PressButton {
            get {
                return ResourceManager.GetString("Connection.PressButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Programming device ähnelt.
        /// </summary>
        public static string Connection_ProgrammingDevice {
            get {
                return ResourceManager.GetString("Connection.ProgrammingDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Programming Wifi ähnelt.
        /// </summary>
        public static string Connection_ProgrammingWifi {
            get {
                return ResourceManager.GetString("Connection.ProgrammingWifi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Program Wifi ähnelt.
        /// </summary>
        public static string Connection_ProgramWifi {
            get {
                return ResourceManager.GetString("Connection.ProgramWifi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Remove device after successfully pairing? ähnelt.
        /// </summary>
        public static string Connection_RemoveAfterPair {
            get {
                return ResourceManager.GetString("Connection.RemoveAfterPair", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error while connecting to RMS. Please check the provided address or choose &quot;connect to rms cloud&quot; to use the default service. ähnelt.
        /// </summary>
        public static string Connection_RmsConnectionError {
            get {
                return ResourceManager.GetString("Connection.RmsConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RMS error ähnelt.
        /// </summary>
        public static string Connection_RmsError {
            get {
                return ResourceManager.GetString("Connection.RmsError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RMS server not connected ähnelt.
        /// </summary>
        public static string Connection_RmsNotConnected {
            get {
                return ResourceManager.GetString("Connection.RmsNotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please select a RMS server ähnelt.
        /// </summary>
        public static string Connection_SelectRms {
            get {
                return ResourceManager.GetString("Connection.SelectRms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please select or enter a WLAN SSID to proceed ähnelt.
        /// </summary>
        public static string Connection_SelectWifi {
            get {
                return ResourceManager.GetString("Connection.SelectWifi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Start pairing ähnelt.
        /// </summary>
        public static string Connection_StartPairing {
            get {
                return ResourceManager.GetString("Connection.StartPairing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Ssid ähnelt.
        /// </summary>
        public static string Connection_WifiName {
            get {
                return ResourceManager.GetString("Connection.WifiName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Password ähnelt.
        /// </summary>
        public static string Connection_WifiPassword {
            get {
                return ResourceManager.GetString("Connection.WifiPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error while programming wireless network access. Most often this is caused because the chosen device is not in CONFIGURATION mode (see Help menu: How to enable configuration mode). Please check the connection, unplug / plug in device again to take into account possible network configurat [Rest der Zeichenfolge wurde abgeschnitten]&quot;; ähnelt.
        /// </summary>
        public static string Connection_WriteWifiError {
            get {
                return ResourceManager.GetString("Connection.WriteWifiError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Programming wireless network successfully, please ensure radio signal availability ähnelt.
        /// </summary>
        public static string Connection_WriteWifiSuccess {
            get {
                return ResourceManager.GetString("Connection.WriteWifiSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Update firmware ähnelt.
        /// </summary>
        public static string DeviceManager_UpdateFirmware {
            get {
                return ResourceManager.GetString("DeviceManager.UpdateFirmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Failed to update firmware ähnelt.
        /// </summary>
        public static string DeviceManager_UpdateFirmwareFailed {
            get {
                return ResourceManager.GetString("DeviceManager.UpdateFirmwareFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die {0}% ähnelt.
        /// </summary>
        public static string DeviceManager_UpdateFirmwareProgress {
            get {
                return ResourceManager.GetString("DeviceManager.UpdateFirmwareProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Firmware updated successfully. ähnelt.
        /// </summary>
        public static string DeviceManager_UpdateFirmwareSuccess {
            get {
                return ResourceManager.GetString("DeviceManager.UpdateFirmwareSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Do you really want to update firmware of this device to {0}? ähnelt.
        /// </summary>
        public static string DeviceManager_UpdateText {
            get {
                return ResourceManager.GetString("DeviceManager.UpdateText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Updating firmware will interrupt logging on current device!! ähnelt.
        /// </summary>
        public static string DeviceManager_UpdateText2 {
            get {
                return ResourceManager.GetString("DeviceManager.UpdateText2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Network config ähnelt.
        /// </summary>
        public static string DeviceSearch_NetworkConfig {
            get {
                return ResourceManager.GetString("DeviceSearch.NetworkConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Available WiFis: ähnelt.
        /// </summary>
        public static string DeviceSetup_AvailableWifis {
            get {
                return ResourceManager.GetString("DeviceSetup.AvailableWifis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error during writing configuration to device. Possibly the device is switched off or disconnected. ähnelt.
        /// </summary>
        public static string DeviceSetup_CommunicationError {
            get {
                return ResourceManager.GetString("DeviceSetup.CommunicationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Invalid response from device. It could be that the device is no supported or no Brasatra monitoring system device ähnelt.
        /// </summary>
        public static string DeviceSetup_InvalidResponse {
            get {
                return ResourceManager.GetString("DeviceSetup.InvalidResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Program ähnelt.
        /// </summary>
        public static string DeviceSetup_ProgramDevice {
            get {
                return ResourceManager.GetString("DeviceSetup.ProgramDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Devices configured successfully, please wait for connection to Wifi and ensure there is a radio signal available at device&apos;s location. ähnelt.
        /// </summary>
        public static string DeviceSetup_ProgramDeviceSuccess {
            get {
                return ResourceManager.GetString("DeviceSetup.ProgramDeviceSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error while connecting to RMS. Please check the provided address or choose &quot;connect to rms cloud&quot; to use the default service.
        ///
        ///Device programmed successfully, please wait for connection to cloud. ähnelt.
        /// </summary>
        public static string DeviceSetup_RmsConnectionError {
            get {
                return ResourceManager.GetString("DeviceSetup.RmsConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error creating device access point. Please retry or or restart device manually (reconnect with device&apos;s power plug). ähnelt.
        /// </summary>
        public static string DeviceSetup_SoftApError {
            get {
                return ResourceManager.GetString("DeviceSetup.SoftApError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stored WiFis: ähnelt.
        /// </summary>
        public static string DeviceSetup_StoredWifis {
            get {
                return ResourceManager.GetString("DeviceSetup.StoredWifis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Unknown error ähnelt.
        /// </summary>
        public static string DeviceSetup_Unknown_Error {
            get {
                return ResourceManager.GetString("DeviceSetup.Unknown Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Waiting for device. If displaying the device for more than one minute: Please disconnect device and retry. Press &apos;Ok&apos; for switching back and retrying. ähnelt.
        /// </summary>
        public static string DeviceSetup_WaitForDevice {
            get {
                return ResourceManager.GetString("DeviceSetup.WaitForDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Waiting for device. Press &apos;Retry&apos; to reconfigure. ähnelt.
        /// </summary>
        public static string DeviceSetup_WaitForDeviceAp {
            get {
                return ResourceManager.GetString("DeviceSetup.WaitForDeviceAp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error while configuring the device. Please choose a valid wifi with radio signal availability. ähnelt.
        /// </summary>
        public static string DeviceSetup_WifiConnectionError {
            get {
                return ResourceManager.GetString("DeviceSetup.WifiConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die ++AP++ ähnelt.
        /// </summary>
        public static string Help_ApModeSymbol {
            get {
                return ResourceManager.GetString("Help.ApModeSymbol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die While ++AP++ is blinking, the device access point is activated ähnelt.
        /// </summary>
        public static string Help_ApModeTip {
            get {
                return ResourceManager.GetString("Help.ApModeTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die The device seems to be offline. possible reasons: ähnelt.
        /// </summary>
        public static string Help_DeviceOffline {
            get {
                return ResourceManager.GetString("Help.DeviceOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die *    ++AP++ is blinking: device access point is still activated
        ///*    only yellow LED is blinking: check Wifi has radio coverage or connection is still connecting
        ///*    only yellow LED with pauses: internet connection is down
        ///*    no LED blinking at all: check connection with device and configuration. ähnelt.
        /// </summary>
        public static string Help_DeviceOfflineTip {
            get {
                return ResourceManager.GetString("Help.DeviceOfflineTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die How to enable config mode? ähnelt.
        /// </summary>
        public static string Help_EnableApMode {
            get {
                return ResourceManager.GetString("Help.EnableApMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please plug in the power cable to restart the device. ähnelt.
        /// </summary>
        public static string Help_PluginUsbForWakeUp {
            get {
                return ResourceManager.GetString("Help.PluginUsbForWakeUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please press the button to restart the device. The yellow LED should flashes fast during the first minute. ähnelt.
        /// </summary>
        public static string Help_PressButtonForWakeUp {
            get {
                return ResourceManager.GetString("Help.PressButtonForWakeUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wifi scan throttling ähnelt.
        /// </summary>
        public static string Help_ScanThottling {
            get {
                return ResourceManager.GetString("Help.ScanThottling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Android can limit wifi scanning up to 4 requests per 2 minutes per app. ähnelt.
        /// </summary>
        public static string Help_ScanThottlingInfo {
            get {
                return ResourceManager.GetString("Help.ScanThottlingInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Take a break for at least 2 minutes and press Wifi scan button then. ähnelt.
        /// </summary>
        public static string Help_ScanThottlingTip {
            get {
                return ResourceManager.GetString("Help.ScanThottlingTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Location permission is needed for Wifi scanning. To activate manually, please open system settings and select &apos;permissions&apos; drowdown. ähnelt.
        /// </summary>
        public static string Location_NeededForWifiScanning {
            get {
                return ResourceManager.GetString("Location.NeededForWifiScanning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Open settings ähnelt.
        /// </summary>
        public static string Location_OpenSettings {
            get {
                return ResourceManager.GetString("Location.OpenSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Date ähnelt.
        /// </summary>
        public static string Logfile_Date {
            get {
                return ResourceManager.GetString("Logfile.Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Delete logged data ähnelt.
        /// </summary>
        public static string Logfile_DeleteLoggData {
            get {
                return ResourceManager.GetString("Logfile.DeleteLoggData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die This will also reset logging status to &apos;Logging Off&apos;. Do you really want to delete all logging data? ähnelt.
        /// </summary>
        public static string Logfile_DeleteLoggDataPrompt {
            get {
                return ResourceManager.GetString("Logfile.DeleteLoggDataPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Logged data successfully deleted ähnelt.
        /// </summary>
        public static string Logfile_DeleteSuccess {
            get {
                return ResourceManager.GetString("Logfile.DeleteSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Download logging data ähnelt.
        /// </summary>
        public static string Logfile_Download {
            get {
                return ResourceManager.GetString("Logfile.Download", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Download audit trail ähnelt.
        /// </summary>
        public static string Logfile_DownloadAuditTrail {
            get {
                return ResourceManager.GetString("Logfile.DownloadAuditTrail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Could not save file ähnelt.
        /// </summary>
        public static string Logfile_FileSaveError {
            get {
                return ResourceManager.GetString("Logfile.FileSaveError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Logfile saved to: {0} ähnelt.
        /// </summary>
        public static string Logfile_FileSaveSuccess {
            get {
                return ResourceManager.GetString("Logfile.FileSaveSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save file ähnelt.
        /// </summary>
        public static string Logfile_SaveFile {
            get {
                return ResourceManager.GetString("Logfile.SaveFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RF pairing ähnelt.
        /// </summary>
        public static string PairRfDevice_PairRfDevice {
            get {
                return ResourceManager.GetString("PairRfDevice.PairRfDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Restore firmware for this device ähnelt.
        /// </summary>
        public static string PairRfDevice_RestoreFirmwareTooltip {
            get {
                return ResourceManager.GetString("PairRfDevice.RestoreFirmwareTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stop RF pairing mode with connected device ähnelt.
        /// </summary>
        public static string PairRfDevice_StopPairRfDevice {
            get {
                return ResourceManager.GetString("PairRfDevice.StopPairRfDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Adc ähnelt.
        /// </summary>
        public static string Parameter_Adc {
            get {
                return ResourceManager.GetString("Parameter.Adc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die CO² ähnelt.
        /// </summary>
        public static string Parameter_CO2 {
            get {
                return ResourceManager.GetString("Parameter.CO2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Dew point ähnelt.
        /// </summary>
        public static string Parameter_DewPoint {
            get {
                return ResourceManager.GetString("Parameter.DewPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Diff pressure ähnelt.
        /// </summary>
        public static string Parameter_DiffPressure {
            get {
                return ResourceManager.GetString("Parameter.DiffPressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Frost point ähnelt.
        /// </summary>
        public static string Parameter_Frostpoint {
            get {
                return ResourceManager.GetString("Parameter.Frostpoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Humidity ähnelt.
        /// </summary>
        public static string Parameter_Humi {
            get {
                return ResourceManager.GetString("Parameter.Humi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Light ähnelt.
        /// </summary>
        public static string Parameter_Light {
            get {
                return ResourceManager.GetString("Parameter.Light", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Logic input ähnelt.
        /// </summary>
        public static string Parameter_LogicInput {
            get {
                return ResourceManager.GetString("Parameter.LogicInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Logic output ähnelt.
        /// </summary>
        public static string Parameter_LogicOutput {
            get {
                return ResourceManager.GetString("Parameter.LogicOutput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pressure ähnelt.
        /// </summary>
        public static string Parameter_Pressure {
            get {
                return ResourceManager.GetString("Parameter.Pressure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Temperature ähnelt.
        /// </summary>
        public static string Parameter_Temp {
            get {
                return ResourceManager.GetString("Parameter.Temp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Current  ähnelt.
        /// </summary>
        public static string Properties_CurrentSensorFile {
            get {
                return ResourceManager.GetString("Properties.CurrentSensorFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Invalid value ähnelt.
        /// </summary>
        public static string Properties_InvalidValue {
            get {
                return ResourceManager.GetString("Properties.InvalidValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Logger data ähnelt.
        /// </summary>
        public static string Properties_SensorData {
            get {
                return ResourceManager.GetString("Properties.SensorData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error setting step 2. Please retry and check connection between devices. ähnelt.
        /// </summary>
        public static string RfPairing_SetStep2Failed {
            get {
                return ResourceManager.GetString("RfPairing.SetStep2Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die New device found. ähnelt.
        /// </summary>
        public static string RfPairing_Step1InitReceived {
            get {
                return ResourceManager.GetString("RfPairing.Step1InitReceived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Pairing step 1: Please press button next to screen for 3 seconds for initiating pairing procedure. ähnelt.
        /// </summary>
        public static string RfPairing_Step1PressKey {
            get {
                return ResourceManager.GetString("RfPairing.Step1PressKey", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please ensure only one device is in pairing mode. ähnelt.
        /// </summary>
        public static string RfPairing_Step1WarnOnlyOneDevice {
            get {
                return ResourceManager.GetString("RfPairing.Step1WarnOnlyOneDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Init done. ähnelt.
        /// </summary>
        public static string RfPairing_Step2InitDone {
            get {
                return ResourceManager.GetString("RfPairing.Step2InitDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Waiting for init of device. ähnelt.
        /// </summary>
        public static string RfPairing_Step2WaitInit {
            get {
                return ResourceManager.GetString("RfPairing.Step2WaitInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Devices paired successfully. ähnelt.
        /// </summary>
        public static string RfPairing_Step3Paired {
            get {
                return ResourceManager.GetString("RfPairing.Step3Paired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Active flash restores ähnelt.
        /// </summary>
        public static string RfRestoreFirmware_ActiveRestores {
            get {
                return ResourceManager.GetString("RfRestoreFirmware.ActiveRestores", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Complete. ähnelt.
        /// </summary>
        public static string RfRestoreFirmware_Complete {
            get {
                return ResourceManager.GetString("RfRestoreFirmware.Complete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die File name ähnelt.
        /// </summary>
        public static string RfRestoreFirmware_FileName {
            get {
                return ResourceManager.GetString("RfRestoreFirmware.FileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die File id ähnelt.
        /// </summary>
        public static string RfRestoreFirmware_FirmwareId {
            get {
                return ResourceManager.GetString("RfRestoreFirmware.FirmwareId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Loaded files ähnelt.
        /// </summary>
        public static string RfRestoreFirmware_LoadedFiles {
            get {
                return ResourceManager.GetString("RfRestoreFirmware.LoadedFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die LoadFile # ähnelt.
        /// </summary>
        public static string RfRestoreFirmware_LoadFile {
            get {
                return ResourceManager.GetString("RfRestoreFirmware.LoadFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Progress ähnelt.
        /// </summary>
        public static string RfRestoreFirmware_Progress {
            get {
                return ResourceManager.GetString("RfRestoreFirmware.Progress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Restore firmware ähnelt.
        /// </summary>
        public static string RfRestoreFirmware_RestoreFirmware {
            get {
                return ResourceManager.GetString("RfRestoreFirmware.RestoreFirmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Source address ähnelt.
        /// </summary>
        public static string RfRestoreFirmware_SourceAddress {
            get {
                return ResourceManager.GetString("RfRestoreFirmware.SourceAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Check ähnelt.
        /// </summary>
        public static string RmsSetup_Check {
            get {
                return ResourceManager.GetString("RmsSetup.Check", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Cloud ähnelt.
        /// </summary>
        public static string RmsSetup_Cloud {
            get {
                return ResourceManager.GetString("RmsSetup.Cloud", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Company number ähnelt.
        /// </summary>
        public static string RmsSetup_Company {
            get {
                return ResourceManager.GetString("RmsSetup.Company", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connect to RMS server ähnelt.
        /// </summary>
        public static string RmsSetup_ConnectToRms {
            get {
                return ResourceManager.GetString("RmsSetup.ConnectToRms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Custom device-service URL ähnelt.
        /// </summary>
        public static string RmsSetup_CustomDeviceServiceUrl {
            get {
                return ResourceManager.GetString("RmsSetup.CustomDeviceServiceUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Custom server ähnelt.
        /// </summary>
        public static string RmsSetup_CustomServer {
            get {
                return ResourceManager.GetString("RmsSetup.CustomServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Default server name ähnelt.
        /// </summary>
        public static string RmsSetup_DefaultName {
            get {
                return ResourceManager.GetString("RmsSetup.DefaultName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Delete ähnelt.
        /// </summary>
        public static string RmsSetup_Delete {
            get {
                return ResourceManager.GetString("RmsSetup.Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device service url ähnelt.
        /// </summary>
        public static string RmsSetup_DeviceServiceUrl {
            get {
                return ResourceManager.GetString("RmsSetup.DeviceServiceUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Invalid credentials ähnelt.
        /// </summary>
        public static string RmsSetup_LoginError {
            get {
                return ResourceManager.GetString("RmsSetup.LoginError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die New ähnelt.
        /// </summary>
        public static string RmsSetup_New {
            get {
                return ResourceManager.GetString("RmsSetup.New", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No company number entered. ähnelt.
        /// </summary>
        public static string RmsSetup_NoCompanyEntered {
            get {
                return ResourceManager.GetString("RmsSetup.NoCompanyEntered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No device url entered. ähnelt.
        /// </summary>
        public static string RmsSetup_NoDeviceUrlEntered {
            get {
                return ResourceManager.GetString("RmsSetup.NoDeviceUrlEntered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No password entered. ähnelt.
        /// </summary>
        public static string RmsSetup_NoPasswordEntered {
            get {
                return ResourceManager.GetString("RmsSetup.NoPasswordEntered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No server URL entered. ähnelt.
        /// </summary>
        public static string RmsSetup_NoRmsUrlEntered {
            get {
                return ResourceManager.GetString("RmsSetup.NoRmsUrlEntered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No user name entered. ähnelt.
        /// </summary>
        public static string RmsSetup_NoUserNameEntered {
            get {
                return ResourceManager.GetString("RmsSetup.NoUserNameEntered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Password ähnelt.
        /// </summary>
        public static string RmsSetup_Password {
            get {
                return ResourceManager.GetString("RmsSetup.Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Rms cloud ähnelt.
        /// </summary>
        public static string RmsSetup_RmsCloud {
            get {
                return ResourceManager.GetString("RmsSetup.RmsCloud", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Successfully connected to RMS server: ähnelt.
        /// </summary>
        public static string RmsSetup_RmsConnected {
            get {
                return ResourceManager.GetString("RmsSetup.RmsConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error while connecting to RMS. Please check the provided address or choose &quot;connect to rms cloud&quot; to use the default service. ähnelt.
        /// </summary>
        public static string RmsSetup_RmsConnectionError {
            get {
                return ResourceManager.GetString("RmsSetup.RmsConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Custom RMS server ähnelt.
        /// </summary>
        public static string RmsSetup_RmsCustom {
            get {
                return ResourceManager.GetString("RmsSetup.RmsCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RMS name ähnelt.
        /// </summary>
        public static string RmsSetup_RmsName {
            get {
                return ResourceManager.GetString("RmsSetup.RmsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die RMS url ähnelt.
        /// </summary>
        public static string RmsSetup_RmsUrl {
            get {
                return ResourceManager.GetString("RmsSetup.RmsUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Incompatible RMS version ähnelt.
        /// </summary>
        public static string RmsSetup_RmsVersionError {
            get {
                return ResourceManager.GetString("RmsSetup.RmsVersionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Save ähnelt.
        /// </summary>
        public static string RmsSetup_Save {
            get {
                return ResourceManager.GetString("RmsSetup.Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Select RMS server ähnelt.
        /// </summary>
        public static string RmsSetup_SelectRms {
            get {
                return ResourceManager.GetString("RmsSetup.SelectRms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error while connecting to server ähnelt.
        /// </summary>
        public static string RmsSetup_ServiceConnectionError {
            get {
                return ResourceManager.GetString("RmsSetup.ServiceConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Signing in ähnelt.
        /// </summary>
        public static string RmsSetup_SigningIn {
            get {
                return ResourceManager.GetString("RmsSetup.SigningIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die User name ähnelt.
        /// </summary>
        public static string RmsSetup_UserName {
            get {
                return ResourceManager.GetString("RmsSetup.UserName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Email ähnelt.
        /// </summary>
        public static string Support_Email {
            get {
                return ResourceManager.GetString("Support.Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please enter a valid email address. ähnelt.
        /// </summary>
        public static string Support_EmailInvalid {
            get {
                return ResourceManager.GetString("Support.EmailInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die An error has occured ähnelt.
        /// </summary>
        public static string Support_Error {
            get {
                return ResourceManager.GetString("Support.Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Message ähnelt.
        /// </summary>
        public static string Support_Message {
            get {
                return ResourceManager.GetString("Support.Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Please enter a message. ähnelt.
        /// </summary>
        public static string Support_MessageInvalid {
            get {
                return ResourceManager.GetString("Support.MessageInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Message too long! ähnelt.
        /// </summary>
        public static string Support_MessageToLong {
            get {
                return ResourceManager.GetString("Support.MessageToLong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Sending ähnelt.
        /// </summary>
        public static string Support_Sending {
            get {
                return ResourceManager.GetString("Support.Sending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Submit ähnelt.
        /// </summary>
        public static string Support_Submit {
            get {
                return ResourceManager.GetString("Support.Submit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Your message has been saved, we will get in contact shortly ähnelt.
        /// </summary>
        public static string Support_Success {
            get {
                return ResourceManager.GetString("Support.Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Request Support ähnelt.
        /// </summary>
        public static string Support_Title {
            get {
                return ResourceManager.GetString("Support.Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die No suitable Wi-Fi adapter is available for scanning on this device. ähnelt.
        /// </summary>
        public static string WifiScanFailed_ReasonNoAdapterAvailable {
            get {
                return ResourceManager.GetString("WifiScanFailed.ReasonNoAdapterAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wi-Fi scanning is not supported on this device. ähnelt.
        /// </summary>
        public static string WifiScanFailed_ReasonNotSupported {
            get {
                return ResourceManager.GetString("WifiScanFailed.ReasonNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wi-Fi scanning is currently throttled by the operating system. ähnelt.
        /// </summary>
        public static string WifiScanFailed_ReasonThrottled {
            get {
                return ResourceManager.GetString("WifiScanFailed.ReasonThrottled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wi-Fi scanning could not be completed due to an unknown error. ähnelt.
        /// </summary>
        public static string WifiScanFailed_ReasonUnknown {
            get {
                return ResourceManager.GetString("WifiScanFailed.ReasonUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wi-Fi is turned off. Please enable Wi-Fi and try again. ähnelt.
        /// </summary>
        public static string WifiScanFailed_ReasonWifiDisabled {
            get {
                return ResourceManager.GetString("WifiScanFailed.ReasonWifiDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wi-Fi scan failed: {0} ähnelt.
        /// </summary>
        public static string WifiScanFailed_ScanFailed {
            get {
                return ResourceManager.GetString("WifiScanFailed.ScanFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connect ähnelt.
        /// </summary>
        public static string WifiSetup_Connect {
            get {
                return ResourceManager.GetString("WifiSetup.Connect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Password ähnelt.
        /// </summary>
        public static string WifiSetup_Password {
            get {
                return ResourceManager.GetString("WifiSetup.Password", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Wi-Fi scanning is not supported on this device ähnelt.
        /// </summary>
        public static string WifiSetup_ScanNotSupported {
            get {
                return ResourceManager.GetString("WifiSetup.ScanNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Scan available WiFis ähnelt.
        /// </summary>
        public static string WifiSetup_ScanWifis {
            get {
                return ResourceManager.GetString("WifiSetup.ScanWifis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die SSID ähnelt.
        /// </summary>
        public static string WifiSetup_Ssid {
            get {
                return ResourceManager.GetString("WifiSetup.Ssid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Stored WiFis ähnelt.
        /// </summary>
        public static string WifiSetup_StoredWifis {
            get {
                return ResourceManager.GetString("WifiSetup.StoredWifis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connect to WiFi ähnelt.
        /// </summary>
        public static string WifiSetup_Title {
            get {
                return ResourceManager.GetString("WifiSetup.Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Connecting device to Wifi environment ähnelt.
        /// </summary>
        public static string WifiSetup_WifiConnecting {
            get {
                return ResourceManager.GetString("WifiSetup.WifiConnecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Error while configuring the device. Please ensure there is a radio signal available and retry. ähnelt.
        /// </summary>
        public static string WifiSetup_WifiConnectionError {
            get {
                return ResourceManager.GetString("WifiSetup.WifiConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sucht eine lokalisierte Zeichenfolge, die Device connected to Wifi environment successfully, please wait for connection to RMS: ähnelt.
        /// </summary>
        public static string WifiSetup_WifiConnectionSuccess {
            get {
                return ResourceManager.GetString("WifiSetup.WifiConnectionSuccess", resourceCulture);
            }
        }
    }
}
