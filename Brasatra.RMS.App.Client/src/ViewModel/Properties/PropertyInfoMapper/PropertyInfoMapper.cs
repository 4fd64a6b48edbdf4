/*
 * Builds one static lookup table from data-class properties to display metadata, and answers
 * lookups against it. The static constructor calls each private Map method once. Every Map method
 * creates a PropertyInfoMapperBuilder typed to one data class, or two for V1 and V2 pairs. It
 * chains ForProperty with HasCategory, and sometimes IsBrowsable or IsPassword, for each member,
 * then returns what GetData yields. AppendData copies those pairs into the shared dictionary with
 * Add, so no PropertyInfo may appear twice across all Map methods. GetInfo is the only reader, and
 * the Category constants are the group names handed to HasCategory.
 */
using Brasatra.RMS.App.Client.Model;
using Brasatra.RMS.App.Client.ViewModel.Properties.PropertyInfoMapper.Builder;
using System.Reflection;
using wDevicePortable.Driver.Properties;

namespace Brasatra.RMS.App.Client.ViewModel.Properties.PropertyInfoMapper;

/// <summary>
/// Central table that gives each device or app property a display category and flags such as hidden
/// or password. Settings screens look properties up here by their PropertyInfo. Every mapping is
/// built once, in the static constructor, and is never changed afterwards.
/// </summary>
internal static class PropertyInfoMapper
{
    /// <summary>
    /// Category names double as the visible group labels, so renaming one changes what the settings
    /// screens show and how they group properties.
    /// </summary>
    public const string CategoryNetwork = "Network";
    /// <summary>
    /// Device is the widest group: identification, LED, battery, audit-trail, address, filter and
    /// buzzer members of most device types land here. Every ForProperty call in this class is
    /// followed by HasCategory, so even members hidden with IsBrowsable(false) carry a group name.
    /// </summary>
    public const string CategoryDevice = "Device";
    /// <summary>
    /// Logging is used only by the LAN mappings, and only for LogInterval. The Wifi loggers file
    /// their LogInterval under Device instead.
    /// </summary>
    public const string CategoryLog = "Logging";
    /// <summary>
    /// Unlike the other categories, the NTC, PT100, ADC and DigitalIn names are composite-format
    /// strings with placeholder 0. The paired constants differ only in their format part (1 or 2),
    /// so each input channel forms its own group.
    /// </summary>
    public const string CategoryNtc1 = "NTC {0:1}";
    public const string CategoryNtc2 = "NTC {0:2}";
    /// <summary>
    /// The PT100 channel groups appear in two mappings, the LAN T30 logger and the RF PT100 logger.
    /// In each, a group holds one RTD's Measure member and its A, B and C coefficients.
    /// </summary>
    public const string CategoryPt100In1 = "PT100 {0:1}";
    /// <summary>
    /// Channel 2 holds the Rtd2 members, four per mapping, mirroring channel 1 line for line.
    /// </summary>
    public const string CategoryPt100In2 = "PT100 {0:2}";
    /// <summary>
    /// ADC channel 1 is shared by the LAN ADC logger, the RF ADC logger and both mini ADC logger
    /// classes. The mini logger's single input puts its min, max and subtype members all here.
    /// </summary>
    public const string CategoryAdcIn1 = "ADC {0:1}";
    /// <summary>
    /// Channel 2 appears only in the LAN and RF ADC mappings, the two that configure two inputs.
    /// </summary>
    public const string CategoryAdcIn2 = "ADC {0:2}";
    /// <summary>
    /// The DigitalIn groups are used only by the LAN digital-input mapping, with one reed-mode
    /// member per channel.
    /// </summary>
    public const string CategoryDigitalIn1 = "DigitalIn {0:1}";
    public const string CategoryDigitalIn2 = "DigitalIn {0:2}";
    /// <summary>
    /// Used for the web-service address fields of every networked device type.
    /// </summary>
    public const string CategoryRms = "RMS";
    /// <summary>
    /// Modbus holds ModbusByteOrder and, on the Wifi loggers, ModbusPort. The Wifi loggers hide
    /// both, while on the LAN loggers ModbusByteOrder has no IsBrowsable call.
    /// </summary>
    public const string CategoryModbus = "Modbus";
    /// <summary>
    /// Groups the simulation enable and value pairs. Each pair is kept in this one category so a
    /// switch and its value appear together.
    /// </summary>
    public const string CategoryFixedValues = "Fixed Values";
    /// <summary>
    /// Units is shared by the probe Calculation members and the app's five unit settings, so device
    /// and app screens group them under one label.
    /// </summary>
    public const string CategoryUnits = "Units";
    /// <summary>
    /// Language holds a single member, the app's AppLanguage setting.
    /// </summary>
    public const string CategoryLanguage = "Language";
    /// <summary>
    /// Display collects the app's Decimals setting and the RF display's DisplayContrast. The LAN
    /// display mappings file their DisplayContrast under Device instead.
    /// </summary>
    public const string CategoryDisplay = "Display";
    public const string CategoryDialog = "Dialog";
    /// <summary>
    /// Wifi is used only by the stored connection record. The Wifi logger's own address members go
    /// under Network.
    /// </summary>
    public const string CategoryWifi = "Wifi";
    /// <summary>
    /// History and Trend are used only by the app settings mapping: KeepHistoryDuration goes under
    /// History, while TrendDurationMinutes and TrendStability go under Trend.
    /// </summary>
    public const string CategoryHistory = "History";
    public const string CategoryTrend = "Trend";
    /// <summary>
    /// The PT100 loggers do not use Sensor. Their coefficients go in the per-channel PT100 groups
    /// instead, so only the clip devices put members here.
    /// </summary>
    public const string CategorySensor = "Sensor";

    /// <summary>
    /// Keyed by PropertyInfo, so a mapping matches only the exact member the builder resolved for
    /// its own type parameter. A property of the same name on another class is a different key and
    /// gets no mapping.
    /// </summary>
    private static readonly Dictionary<PropertyInfo, PropertyInfoData> _propertyInfos;

    /// <summary>
    /// Fills the table on first use of the class. Dictionary.Add throws on a duplicate key. If any
    /// two Map methods return the same PropertyInfo, this constructor fails, and the runtime
    /// reports that as a TypeInitializationException on every later use of the class.
    /// </summary>
    static PropertyInfoMapper()
    {
        // Created before any AppendData call, because AppendData writes straight into this field.
        _propertyInfos = new Dictionary<PropertyInfo, PropertyInfoData>();

        // Client
        AppendData(MapPropertiesSettings());

        // The block order here only decides which entry throws first if two of them collide.
        // Lookup results do not depend on it.
        AppendData(MapPropertiesWifiLogger());
        // Each Map method runs exactly once here. Calling one a second time would hand AppendData
        // the same PropertyInfo keys again, and the first repeat would throw.
        AppendData(MapPropertiesWifiLoggerHCD());
        // The connection record contributes four Wifi entries, including the only IsPassword flag
        // anywhere in this table.
        AppendData(MapWifiConnectionDataWifiLogger());

        // Probe and clip devices start here. HCD and HCD_IC register the same seven member names,
        // one set per data class.
        AppendData(MapPropertiesHCD());
        AppendData(MapPropertiesHCD_IC());
        AppendData(MapPropertiesTCD());
        AppendData(MapPropertiesCCD());
        // One call covers two classes: MapPropertiesPCD returns the PropertiesData_Clip_DiffPress
        // entries followed by the V2 entries.
        AppendData(MapPropertiesPCD());

        // LAN devices start here. MapPropertiesLanLogger also returns two classes' entries, V1
        // then V2, and each of the next seven calls covers one class.
        AppendData(MapPropertiesLanLogger());
        AppendData(MapPropertiesGateway());
        AppendData(MapPropertiesLanDisplay());
        AppendData(MapPropertiesLanLoggerDisplay());
        AppendData(MapPropertiesLanLoggerT30());
        AppendData(MapPropertiesLanLoggerADC());
        AppendData(MapPropertiesLanLoggerDI());
        AppendData(MapPropertiesLanDo());

        // RF devices use PropertiesData2_ classes and open with hidden identification members
        // where the LAN types have network members.
        AppendData(MapPropertiesRfDisplay());
        AppendData(MapPropertiesRfLogger());
        AppendData(MapPropertiesRfLoggerAdc());
        AppendData(MapPropertiesRfLoggerPT100());

        // Mini loggers: the plain, ADC and DI mappings each return V1 and V2 entries, while
        // BoschBT, BoschHT and Light each cover one class.
        AppendData(MapPropertiesRfMiniLogger());
        AppendData(MapPropertiesRfMiniLoggerAdc());
        AppendData(MapPropertiesRfMiniLoggerBoschBT());
        AppendData(MapPropertiesRfMiniLoggerBoschHT());
        AppendData(MapPropertiesRfMiniLoggerDi());
        AppendData(MapPropertiesRfMiniLoggerLight());
    }

    /// <summary>
    /// Returns the mapping registered for this exact PropertyInfo, or null when the property was
    /// never mapped. Callers must treat null as "no category or flags", not as an error.
    /// </summary>
    public static PropertyInfoData? GetInfo(PropertyInfo propertyInfo)
    {
        // TryGetValue avoids the KeyNotFoundException that the indexer would throw for unmapped
        // properties.
        if (_propertyInfos.TryGetValue(propertyInfo, out var value))
        {
            // A hit returns whatever PropertyInfoData the matching Map method produced through its
            // builder, and GetInfo adds no defaults of its own. For example, the PropertyInfo for
            // SettingsData.TempUnit finds the entry built with HasCategory(CategoryUnits).
            return value;
        }

        // Any member not named in a Map method ends here, including every member of a data class
        // that has no Map method. A null argument never reaches this line, because
        // Dictionary.TryGetValue throws ArgumentNullException for a null key.
        return null;
    }

    /// <summary>
    /// Copies one builder result into the shared table. It uses Add rather than the indexer, so a
    /// repeated property fails loudly instead of silently replacing an earlier mapping.
    /// </summary>
    private static void AppendData(ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> data)
    {
        // Items are added in the order the Map method returned them. An empty collection adds
        // nothing, and for a combined V1 and V2 result the V1 keys go in first.
        foreach (var item in data)
        {
            // Throws ArgumentException if this PropertyInfo is already present. During static
            // construction, that leaves the whole mapper unusable.
            _propertyInfos.Add(item.PropertyInfo, item.Data);
        }
    }

    /// <summary>
    /// Maps the Wifi connection record stored on a logger. Index and LastUsed are hidden
    /// bookkeeping, so the user edits only SSID and Password.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapWifiConnectionDataWifiLogger()
    {
        // The type is written with its full namespace because the using directives import only
        // wDevicePortable.Driver.Properties from that library.
        var builder = new PropertyInfoMapperBuilder<wDevicePortable.Driver.WifiConfiguration.WifiConnectionData_WifiLogger>();

        // Password is flagged with IsPassword so the editor can mask it. SSID stays a plain
        // visible field.
        builder.ForProperty(_ => _.Index)
            .HasCategory(CategoryWifi)
            .IsBrowsable(false)
        .ForProperty(_ => _.LastUsed)
            .HasCategory(CategoryWifi)
            .IsBrowsable(false)
        .ForProperty(_ => _.SSID)
            .HasCategory(CategoryWifi)
        .ForProperty(_ => _.Password)
            .HasCategory(CategoryWifi)
            .IsPassword(true);

        // GetData is called on builder itself after the chain, and the chain's own return value is
        // discarded. The ForProperty and flag calls must therefore record their entries on the
        // builder they started from, and every Map method below relies on the same pattern.
        return builder.GetData();
    }

    #region Wifi-Logger

    /// <summary>
    /// Maps the Wifi logger properties. The raw Flags and TCPFlags fields and the Modbus settings
    /// are hidden. Of the web-service fields, only WebServicePath stays visible; scheme, host, URL
    /// and port are hidden.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesWifiLogger()
    {
        // Each builder is typed to one concrete data class, so these mappings apply only to
        // PropertiesData_WifiLogger members.
        var builder = new PropertyInfoMapperBuilder<PropertiesData_WifiLogger>();

        // Dhcp sits in Network next to the address fields it governs, while the raw flag words
        // stay hidden.
        builder.ForProperty(_ => _.Flags)
            .HasCategory(CategoryNetwork)
            .IsBrowsable(false)
        .ForProperty(_ => _.TCPFlags)
            .HasCategory(CategoryNetwork)
            .IsBrowsable(false)
        .ForProperty(_ => _.Dhcp)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.IPAddress)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Subnet)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Gateway)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.PrimaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.SecondaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.LogInterval)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.DisplayDisable)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.Input1NTCType)
            .HasCategory(CategoryNtc1)
        .ForProperty(_ => _.Input1NTCR25)
            .HasCategory(CategoryNtc1)
        .ForProperty(_ => _.Input1NTCBConst)
            .HasCategory(CategoryNtc1)
        .ForProperty(_ => _.WebServicePath)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServiceScheme)
            .HasCategory(CategoryRms)
            .IsBrowsable(false)
        .ForProperty(_ => _.WebServiceHost)
            .HasCategory(CategoryRms)
            .IsBrowsable(false)
        .ForProperty(_ => _.WebServiceUrl)
            .HasCategory(CategoryRms)
            .IsBrowsable(false)
        .ForProperty(_ => _.WebServicePort)
            .HasCategory(CategoryRms)
            .IsBrowsable(false)
        .ForProperty(_ => _.LEDBlinkMode)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.ModbusByteOrder)
            .HasCategory(CategoryModbus)
            .IsBrowsable(false)
        .ForProperty(_ => _.ModbusPort)
            .HasCategory(CategoryModbus)
            .IsBrowsable(false)
        .ForProperty(_ => _.OperationMode)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.Simulator1Enable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Simulator1Value)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Simulator2Enable)
            .HasCategory(CategoryFixedValues)
            .IsBrowsable(false)
        .ForProperty(_ => _.Simulator2Value)
            .HasCategory(CategoryFixedValues)
            .IsBrowsable(false)
        .ForProperty(_ => _.Simulator3Enable)
            .HasCategory(CategoryFixedValues)
            .IsBrowsable(false)
        .ForProperty(_ => _.Simulator3Value)
            .HasCategory(CategoryFixedValues)
            .IsBrowsable(false);

        // The chain names 29 members: 16 hidden with IsBrowsable(false) and 13 with no IsBrowsable
        // call. Of the three simulator pairs, only Simulator1 has no IsBrowsable call; Simulator2
        // and Simulator3 stay in Fixed Values but are hidden.
        return builder.GetData();
    }

    /// <summary>
    /// Same layout as the plain Wifi logger, but with no NTC input or simulator entries. This type
    /// has no sensor input to configure here.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesWifiLoggerHCD()
    {
        // The builder is typed to PropertiesData_WifiLoggerHCD, so every lambda below must name a
        // member of that class or it does not compile.
        var builder = new PropertyInfoMapperBuilder<PropertiesData_WifiLoggerHCD>();

        // The chain names 20 members, each also named in the plain Wifi logger chain with the same
        // category and flags. Eight of them have no IsBrowsable call: Dhcp, the five address
        // members, DisplayDisable and WebServicePath.
        builder
        .ForProperty(_ => _.Flags)
            .HasCategory(CategoryNetwork)
            .IsBrowsable(false)
        .ForProperty(_ => _.TCPFlags)
            .HasCategory(CategoryNetwork)
            .IsBrowsable(false)
        .ForProperty(_ => _.Dhcp)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.IPAddress)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Subnet)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Gateway)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.PrimaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.SecondaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.LogInterval)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.DisplayDisable)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.WebServicePath)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServiceScheme)
            .HasCategory(CategoryRms)
            .IsBrowsable(false)
        .ForProperty(_ => _.WebServiceHost)
            .HasCategory(CategoryRms)
            .IsBrowsable(false)
        .ForProperty(_ => _.WebServiceUrl)
            .HasCategory(CategoryRms)
            .IsBrowsable(false)
        .ForProperty(_ => _.WebServicePort)
            .HasCategory(CategoryRms)
            .IsBrowsable(false)
        .ForProperty(_ => _.LEDBlinkMode)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.ModbusByteOrder)
            .HasCategory(CategoryModbus)
            .IsBrowsable(false)
        .ForProperty(_ => _.ModbusPort)
            .HasCategory(CategoryModbus)
            .IsBrowsable(false)
        .ForProperty(_ => _.OperationMode)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false);

        // Adds 20 keys through AppendData. A member added to this data class stays unmapped, and
        // GetInfo returns null for it, until it is listed in the chain above.
        return builder.GetData();
    }

    #endregion Wifi-Logger

    #region HCD

    /// <summary>
    /// Maps the PropertiesData_Probe type for the HCD region. Calculation goes under Units, and the
    /// humidity and temperature simulation pairs go under Fixed Values.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesHCD()
    {
        var builder = new PropertyInfoMapperBuilder<PropertiesData_Probe>();

        // The chain names seven members and calls IsBrowsable nowhere, so every probe entry keeps
        // the builder's default visibility. Address and HumiLimit are the two Device members.
        builder.ForProperty(_ => _.Calculation)
            .HasCategory(CategoryUnits)
        .ForProperty(_ => _.HumiSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.HumiSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.TempSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.TempSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Address)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.HumiLimit)
            .HasCategory(CategoryDevice)
        ;

        // Seven keys reach the table from here. Any probe member not listed makes GetInfo return
        // null.
        return builder.GetData();
    }

    #endregion HCD

    #region HCD-IC

    /// <summary>
    /// Mirrors the HCD mapping for PropertiesData_HCD_IC. Each class needs its own entries because
    /// keys are per type.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesHCD_IC()
    {
        var builder = new PropertyInfoMapperBuilder<PropertiesData_HCD_IC>();

        // Same seven members, categories and order as MapPropertiesHCD. A change to one chain does
        // not reach the other, so keep them in step when a member or category changes.
        builder.ForProperty(_ => _.Calculation)
            .HasCategory(CategoryUnits)
        .ForProperty(_ => _.HumiSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.HumiSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.TempSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.TempSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Address)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.HumiLimit)
            .HasCategory(CategoryDevice)
        ;

        // Adds seven more keys. The constructor completes only if these differ from the probe's
        // keys, since Add rejects a repeat.
        return builder.GetData();
    }

    #endregion HCD-IC

    #region TCD

    /// <summary>
    /// ModbusByteOrder is placed in Device here rather than in Modbus, unlike the logger mappings.
    /// The PT100 coefficients are grouped under Sensor.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesTCD()
    {
        var builder = new PropertyInfoMapperBuilder<PropertiesData_TCD>();

        // The chain names nine members, none hidden: the temperature simulation pair, four Device
        // members (Address, ModbusByteOrder, FreeText, TempFilter) and three Sensor coefficients.
        // Unlike the HCD mappings, it has no humidity pair.
        builder.ForProperty(_ => _.TempSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.TempSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Address)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.ModbusByteOrder)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.FreeText)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.TempFilter)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.PT100CoeffA)
            .HasCategory(CategorySensor)
        .ForProperty(_ => _.PT100CoeffB)
            .HasCategory(CategorySensor)
        .ForProperty(_ => _.PT100CoeffC)
            .HasCategory(CategorySensor)
        ;

        // Returns a single-class result, since TCD has no V2 builder, unlike PCD below.
        return builder.GetData();
    }

    #endregion TCD

    #region PCD

    /// <summary>
    /// Two data classes are mapped for PCD, with the V2 class adding DiffPressRangeLimiterEnable.
    /// Both lists are returned together.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesPCD()
    {
        // V1 builder for PropertiesData_Clip_DiffPress. Its entries come first in the combined
        // return.
        var builder = new PropertyInfoMapperBuilder<PropertiesData_Clip_DiffPress>();

        // Four members with no IsBrowsable call: the simulation pair under Fixed Values, and
        // Address and DiffPressFilter under Device.
        builder.ForProperty(_ => _.DiffPressSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.DiffPressSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Address)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.DiffPressFilter)
            .HasCategory(CategoryDevice);

        // Built as a separate builder because keys are per class. A property reached through both
        // builders as one PropertyInfo would make AppendData throw.
        var builderV2 = new PropertyInfoMapperBuilder<PropertiesData_Clip_DiffPress_V2>();

        // The V2 chain copies the four V1 lines, so the lists stay identical apart from the added
        // fifth member. Edit both chains when changing a shared entry.
        builderV2.ForProperty(_ => _.DiffPressSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.DiffPressSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Address)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.DiffPressFilter)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.DiffPressRangeLimiterEnable)
            .HasCategory(CategoryDevice);

        // The collection expression yields the first builder's entries followed by the V2 entries,
        // as one new collection.
        return [.. builder.GetData(), .. builderV2.GetData()];
    }

    #endregion PCD

    #region CCD

    /// <summary>
    /// CO2 sensor tuning fields (ABC, ERC target, measure period) go under Sensor. Range and filter
    /// go under Device.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesCCD()
    {
        var builder = new PropertyInfoMapperBuilder<PropertiesData_Clip_CO2>();

        // The chain names nine members: the CO2 simulation pair, three Device members and four
        // Sensor members. As in the other clip mappings, none calls IsBrowsable, so this table
        // hides nothing for this class.
        builder.ForProperty(_ => _.CO2SimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.CO2SimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Address)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.CO2Filter)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.CO2Range)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.CO2ABCEnable)
            .HasCategory(CategorySensor)
        .ForProperty(_ => _.CO2ABCIntervalDays)
            .HasCategory(CategorySensor)
        .ForProperty(_ => _.CO2ERCTargetValue)
            .HasCategory(CategorySensor)
        .ForProperty(_ => _.CO2MeasurePeriod)
            .HasCategory(CategorySensor);

        // Returns nine entries for one class. CCD has no V2 builder here.
        return builder.GetData();
    }

    #endregion CCD

    #region LanLogger

    /// <summary>
    /// Covers both LanLogger data classes. On these types Flags belongs to Device and LogInterval
    /// to Logging, and both stay hidden. The web-service host, URL and port are visible here,
    /// unlike on the Wifi logger.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesLanLogger()
    {
        // V1 builder. Its entries precede the V2 ones in the combined return.
        var builder = new PropertyInfoMapperBuilder<PropertiesData_LanLogger>();

        // The chain names 14 members, with Flags, TCPFlags, LogInterval, LEDBlinkMode and
        // BatteryCapacity hidden. Unlike the Wifi loggers, there is no Dhcp or WebServicePath
        // entry, and AuditTrailLevel appears under Device.
        builder.ForProperty(_ => _.Flags)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.TCPFlags)
            .HasCategory(CategoryNetwork)
            .IsBrowsable(false)
        .ForProperty(_ => _.IPAddress)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Subnet)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Gateway)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.PrimaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.SecondaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.LogInterval)
            .HasCategory(CategoryLog)
            .IsBrowsable(false)
        .ForProperty(_ => _.AuditTrailLevel)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.WebServiceHost)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServiceUrl)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServicePort)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.LEDBlinkMode)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        ;

        // The V2 class repeats the V1 entries and adds ModbusByteOrder under Modbus.
        var builderV2 = new PropertyInfoMapperBuilder<PropertiesData_LanLogger_V2>();

        // The chain names 15 members, and the other 14 lines match the V1 chain. ModbusByteOrder
        // is last and has no IsBrowsable call, whereas the Wifi loggers hide theirs.
        builderV2.ForProperty(_ => _.Flags)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.TCPFlags)
            .HasCategory(CategoryNetwork)
            .IsBrowsable(false)
        .ForProperty(_ => _.IPAddress)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Subnet)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Gateway)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.PrimaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.SecondaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.LogInterval)
            .HasCategory(CategoryLog)
            .IsBrowsable(false)
        .ForProperty(_ => _.AuditTrailLevel)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.WebServiceHost)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServiceUrl)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServicePort)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.LEDBlinkMode)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.ModbusByteOrder)
            .HasCategory(CategoryModbus);

        // V1 entries come first, then V2, in one combined collection.
        return [.. builder.GetData(), .. builderV2.GetData()];
    }

    #endregion LanLogger

    #region GateWay

    /// <summary>
    /// The gateway has no log interval, LED or battery entries. It keeps only the network,
    /// audit-trail and web-service fields.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesGateway()
    {
        var builder = new PropertyInfoMapperBuilder<PropertiesData_GateWay>();

        // The chain names 11 members: the network block, AuditTrailLevel and the three web-service
        // members, with only Flags and TCPFlags hidden. The member named Gateway goes under
        // Network with the other address members, not in a group of its own.
        builder.ForProperty(_ => _.Flags)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.TCPFlags)
            .HasCategory(CategoryNetwork)
            .IsBrowsable(false)
        .ForProperty(_ => _.IPAddress)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Subnet)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Gateway)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.PrimaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.SecondaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.AuditTrailLevel)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.WebServiceHost)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServiceUrl)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServicePort)
            .HasCategory(CategoryRms);

        // At 11 entries, this is the shortest result among the LAN mappings.
        return builder.GetData();
    }

    #endregion GateWay

    #region LanDisplay

    /// <summary>
    /// Same as the gateway, plus DisplayContrast under Device.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesLanDisplay()
    {
        var builder = new PropertyInfoMapperBuilder<PropertiesData_LanDisplay>();

        // The chain names 12 members, with only Flags and TCPFlags hidden. DisplayContrast has no
        // IsBrowsable call here, while the RF display files a member of the same name under
        // Display.
        builder.ForProperty(_ => _.Flags)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.TCPFlags)
            .HasCategory(CategoryNetwork)
            .IsBrowsable(false)
        .ForProperty(_ => _.IPAddress)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Subnet)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Gateway)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.PrimaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.SecondaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.DisplayContrast)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.AuditTrailLevel)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.WebServiceHost)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServiceUrl)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServicePort)
            .HasCategory(CategoryRms);

        // Adds 12 keys and, like the gateway, nothing under Logging or Modbus.
        return builder.GetData();
    }

    #endregion LanDisplay

    #region LanLoggerDisplay

    /// <summary>
    /// The individual buzzer switches are visible, while the overall BuzzerMode is hidden.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesLanLoggerDisplay()
    {
        // PropertiesData_LanLoggerD is the class behind the LanLoggerDisplay region.
        var builder = new PropertyInfoMapperBuilder<PropertiesData_LanLoggerD>();

        // The chain names 20 members, six of them hidden: Flags, TCPFlags, LogInterval,
        // BuzzerMode, LEDBlinkMode and BatteryCapacity. The three BuzzerOn switches,
        // DisplayContrast and ModbusByteOrder have no IsBrowsable call.
        builder.ForProperty(_ => _.Flags)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.TCPFlags)
            .HasCategory(CategoryNetwork)
            .IsBrowsable(false)
        .ForProperty(_ => _.IPAddress)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Subnet)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Gateway)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.PrimaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.SecondaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.LogInterval)
            .HasCategory(CategoryLog)
            .IsBrowsable(false)
        .ForProperty(_ => _.BuzzerMode)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.BuzzerOnError)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.BuzzerOnWarning)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.BuzzerOnAlarm)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.DisplayContrast)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.AuditTrailLevel)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.WebServiceHost)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServiceUrl)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServicePort)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.LEDBlinkMode)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.ModbusByteOrder)
            .HasCategory(CategoryModbus)
        ;

        // Returns one class's 20 entries. No simulator or input-channel member is mapped for the
        // display logger.
        return builder.GetData();
    }

    #endregion LanLoggerDisplay

    #region LanLoggerT30

    /// <summary>
    /// Maps PropertiesData_LanLoggerPT100 for the T30 region. Each RTD measure and its A/B/C
    /// coefficients are grouped under the PT100 category of that channel.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesLanLoggerT30()
    {
        var builder = new PropertyInfoMapperBuilder<PropertiesData_LanLoggerPT100>();

        // The chain names 27 members: the 14 members common to the LAN loggers, ModbusByteOrder,
        // eight RTD members and two simulator pairs. Only the five common hidden members are
        // hidden, and both simulator pairs have no IsBrowsable call, unlike Simulator2 on the Wifi
        // logger.
        builder.ForProperty(_ => _.Flags)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.TCPFlags)
            .HasCategory(CategoryNetwork)
            .IsBrowsable(false)
        .ForProperty(_ => _.IPAddress)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Subnet)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Gateway)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.PrimaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.SecondaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.LogInterval)
            .HasCategory(CategoryLog)
            .IsBrowsable(false)
        .ForProperty(_ => _.AuditTrailLevel)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.WebServiceHost)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServiceUrl)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServicePort)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.LEDBlinkMode)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.ModbusByteOrder)
            .HasCategory(CategoryModbus)
        .ForProperty(_ => _.Rtd1Measure)
            .HasCategory(CategoryPt100In1)
        .ForProperty(_ => _.Rtd1CoefficientA)
            .HasCategory(CategoryPt100In1)
        .ForProperty(_ => _.Rtd1CoefficientB)
            .HasCategory(CategoryPt100In1)
        .ForProperty(_ => _.Rtd1CoefficientC)
            .HasCategory(CategoryPt100In1)
        .ForProperty(_ => _.Rtd2Measure)
            .HasCategory(CategoryPt100In2)
        .ForProperty(_ => _.Rtd2CoefficientA)
            .HasCategory(CategoryPt100In2)
        .ForProperty(_ => _.Rtd2CoefficientB)
            .HasCategory(CategoryPt100In2)
        .ForProperty(_ => _.Rtd2CoefficientC)
            .HasCategory(CategoryPt100In2)
        .ForProperty(_ => _.Simulator1Enable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Simulator1Value)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Simulator2Enable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Simulator2Value)
            .HasCategory(CategoryFixedValues)
        ;

        // The RF PT100 mapping below repeats these RTD and simulator lines for its own class.
        return builder.GetData();
    }

    #endregion LanLoggerT30

    #region LanLoggerADC

    /// <summary>
    /// Each ADC input's type, scale and detection switches share that input's ADC category. This
    /// type has no BatteryCapacity entry.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesLanLoggerADC()
    {
        var builder = new PropertyInfoMapperBuilder<PropertiesData_LanLoggerAdc>();

        // The chain names 30 members. Each input gets six in its ADC group: type, low and high
        // scale, and three detection switches. Only Flags, TCPFlags, LogInterval and LEDBlinkMode
        // are hidden.
        builder.ForProperty(_ => _.Flags)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.TCPFlags)
            .HasCategory(CategoryNetwork)
            .IsBrowsable(false)
        .ForProperty(_ => _.IPAddress)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Subnet)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Gateway)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.PrimaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.SecondaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.LogInterval)
            .HasCategory(CategoryLog)
            .IsBrowsable(false)
        .ForProperty(_ => _.AuditTrailLevel)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.WebServiceHost)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServiceUrl)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServicePort)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.LEDBlinkMode)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.ModbusByteOrder)
            .HasCategory(CategoryModbus)
        .ForProperty(_ => _.Input1Type)
            .HasCategory(CategoryAdcIn1)
        .ForProperty(_ => _.Input1ScaleLow)
            .HasCategory(CategoryAdcIn1)
        .ForProperty(_ => _.Input1ScaleHigh)
            .HasCategory(CategoryAdcIn1)
        .ForProperty(_ => _.OpenLoopDetection1Enable)
            .HasCategory(CategoryAdcIn1)
        .ForProperty(_ => _.OverloadDetection1Enable)
            .HasCategory(CategoryAdcIn1)
        .ForProperty(_ => _.UnderloadDetection1Enable)
            .HasCategory(CategoryAdcIn1)
        .ForProperty(_ => _.Input2Type)
            .HasCategory(CategoryAdcIn2)
        .ForProperty(_ => _.Input2ScaleLow)
            .HasCategory(CategoryAdcIn2)
        .ForProperty(_ => _.Input2ScaleHigh)
            .HasCategory(CategoryAdcIn2)
        .ForProperty(_ => _.OpenLoopDetection2Enable)
            .HasCategory(CategoryAdcIn2)
        .ForProperty(_ => _.OverloadDetection2Enable)
            .HasCategory(CategoryAdcIn2)
        .ForProperty(_ => _.UnderloadDetection2Enable)
            .HasCategory(CategoryAdcIn2)
        .ForProperty(_ => _.Simulator1Enable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Simulator1Value)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Simulator2Enable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Simulator2Value)
            .HasCategory(CategoryFixedValues);

        // Returns 30 entries. The RF ADC logger below maps only type and scale per input, with no
        // detection switches.
        return builder.GetData();
    }

    #endregion LanLoggerADC

    #region LanLogger-DI

    /// <summary>
    /// Each reed mode goes to the DigitalIn category of its own input.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesLanLoggerDI()
    {
        var builder = new PropertyInfoMapperBuilder<PropertiesData_LanLoggerDi>();

        // The chain names 16 members: the 14 common LAN logger members plus one reed mode per
        // input. There is no ModbusByteOrder or simulator entry, and the five common hidden
        // members stay hidden.
        builder.ForProperty(_ => _.Flags)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.TCPFlags)
            .HasCategory(CategoryNetwork)
            .IsBrowsable(false)
        .ForProperty(_ => _.IPAddress)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Subnet)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Gateway)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.PrimaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.SecondaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.LogInterval)
            .HasCategory(CategoryLog)
            .IsBrowsable(false)
        .ForProperty(_ => _.AuditTrailLevel)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.WebServiceHost)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServiceUrl)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServicePort)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.LEDBlinkMode)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.Input1ReedMode)
            .HasCategory(CategoryDigitalIn1)
        .ForProperty(_ => _.Input2ReedMode)
            .HasCategory(CategoryDigitalIn2)
        ;

        return builder.GetData();
    }

    #endregion LanLogger-DI

    #region LanLogger-DO

    /// <summary>
    /// Network, audit-trail and web-service fields only. LEDBlinkMode is hidden.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesLanDo()
    {
        var builder = new PropertyInfoMapperBuilder<PropertiesData_LanDo>();

        // The chain names 13 members: the common LAN block without BatteryCapacity. Flags,
        // TCPFlags and LogInterval are hidden along with LEDBlinkMode.
        builder.ForProperty(_ => _.Flags)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.TCPFlags)
            .HasCategory(CategoryNetwork)
            .IsBrowsable(false)
        .ForProperty(_ => _.IPAddress)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Subnet)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.Gateway)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.PrimaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.SecondaryDNS)
            .HasCategory(CategoryNetwork)
        .ForProperty(_ => _.LogInterval)
            .HasCategory(CategoryLog)
            .IsBrowsable(false)
        .ForProperty(_ => _.AuditTrailLevel)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.WebServiceHost)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServiceUrl)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.WebServicePort)
            .HasCategory(CategoryRms)
        .ForProperty(_ => _.LEDBlinkMode)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false);

        // Adds 13 keys. No Modbus or simulator member is mapped for PropertiesData_LanDo.
        return builder.GetData();
    }

    #endregion LanLogger-DO

    #region Rf-Display

    /// <summary>
    /// Identification fields are hidden. Unlike the LAN devices, LEDBlinkMode is visible here, and
    /// DisplayContrast goes under Display rather than Device.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesRfDisplay()
    {
        var builder = new PropertyInfoMapperBuilder<PropertiesData2_RfDisplay>();

        // The chain names six members, three of them hidden (FirmwareId, PropertyId, Flags). No
        // network, Modbus or web-service member is mapped for this class.
        builder.ForProperty(_ => _.FirmwareId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PropertyId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.Flags)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.AuditTrailLevel)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.LEDBlinkMode)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.DisplayContrast)
            .HasCategory(CategoryDisplay);

        // Adds six keys. This is the only RF mapping without a BatteryCapacity entry.
        return builder.GetData();
    }

    #endregion Rf-Display

    #region Rf-Logger

    /// <summary>
    /// Firmware, PCB and RPC identification fields are all hidden. AuditTrailLevel is placed in
    /// Fixed Values on this type.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesRfLogger()
    {
        // The first ten lines of the chain below reappear unchanged at the start of the RF ADC and
        // PT100 chains.
        var builder = new PropertyInfoMapperBuilder<PropertiesData2_RfLogger>();

        // The chain names ten members. The seven identification members and BatteryCapacity are
        // hidden, which leaves AuditTrailLevel and LEDBlinkMode as the only ones with no
        // IsBrowsable call.
        builder.ForProperty(_ => _.FirmwareId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PropertyId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.FirmwareVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBNumber)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCDate)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.AuditTrailLevel)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.LEDBlinkMode)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false);

        // Adds ten keys. No input-channel or simulator member is mapped for the plain RF logger.
        return builder.GetData();
    }

    #endregion Rf-Logger

    #region Rf-Logger-Adc

    /// <summary>
    /// Same identification and device entries as the RF logger, plus scale settings for two ADC
    /// inputs.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesRfLoggerAdc()
    {
        var builder = new PropertyInfoMapperBuilder<PropertiesData2_RfLoggerAdc>();

        // The chain names 16 members: the ten RF logger lines, then type, low scale and high scale
        // for each of two inputs. None of those six input members is hidden.
        builder.ForProperty(_ => _.FirmwareId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PropertyId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.FirmwareVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBNumber)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCDate)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.AuditTrailLevel)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.LEDBlinkMode)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.Input1Type)
            .HasCategory(CategoryAdcIn1)
        .ForProperty(_ => _.Input1ScaleLow)
            .HasCategory(CategoryAdcIn1)
        .ForProperty(_ => _.Input1ScaleHigh)
            .HasCategory(CategoryAdcIn1)
        .ForProperty(_ => _.Input2Type)
            .HasCategory(CategoryAdcIn2)
        .ForProperty(_ => _.Input2ScaleLow)
            .HasCategory(CategoryAdcIn2)
        .ForProperty(_ => _.Input2ScaleHigh)
            .HasCategory(CategoryAdcIn2);

        // Unlike the LAN ADC logger, this mapping puts nothing under Fixed Values except
        // AuditTrailLevel, since it has no simulator pair.
        return builder.GetData();
    }

    #endregion Rf-Logger-Adc

    #region Rf-Logger-PT100

    /// <summary>
    /// Same identification and device entries as the RF logger, plus two PT100 channels and their
    /// simulation pairs.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesRfLoggerPT100()
    {
        var builder = new PropertyInfoMapperBuilder<PropertiesData2_RfLoggerPT100>();

        // The chain names 22 members: the ten RF logger lines, four per RTD channel, and both
        // simulator pairs. As in the T30 mapping, neither simulator pair is hidden.
        builder.ForProperty(_ => _.FirmwareId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PropertyId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.FirmwareVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBNumber)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCDate)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.AuditTrailLevel)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.LEDBlinkMode)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.Rtd1Measure)
            .HasCategory(CategoryPt100In1)
        .ForProperty(_ => _.Rtd1CoefficientA)
            .HasCategory(CategoryPt100In1)
        .ForProperty(_ => _.Rtd1CoefficientB)
            .HasCategory(CategoryPt100In1)
        .ForProperty(_ => _.Rtd1CoefficientC)
            .HasCategory(CategoryPt100In1)
        .ForProperty(_ => _.Rtd2Measure)
            .HasCategory(CategoryPt100In2)
        .ForProperty(_ => _.Rtd2CoefficientA)
            .HasCategory(CategoryPt100In2)
        .ForProperty(_ => _.Rtd2CoefficientB)
            .HasCategory(CategoryPt100In2)
        .ForProperty(_ => _.Rtd2CoefficientC)
            .HasCategory(CategoryPt100In2)
        .ForProperty(_ => _.Simulator1Enable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Simulator1Value)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Simulator2Enable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.Simulator2Value)
            .HasCategory(CategoryFixedValues);

        // Adds 22 keys. Among the three RF logger mappings, only this one maps simulator members.
        return builder.GetData();
    }

    #endregion Rf-Logger-PT100

    #region Mini-Logger

    /// <summary>
    /// Maps V1 and V2 mini-logger classes with identical entries. The keys are per type, so each
    /// class needs its own copy of the same rules.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesRfMiniLogger()
    {
        // V1 builder for PropertiesData2_RfMiniLogger. Its entries come first in the combined
        // return.
        var builder = new PropertyInfoMapperBuilder<PropertiesData2_RfMiniLogger>();
        // Created up front next to the V1 builder. Its entries are configured separately below.
        var builderV2 = new PropertyInfoMapperBuilder<PropertiesData2_V2_RfMiniLogger>();

        // The chain names 13 members, eight of them hidden: the seven identification members and
        // BatteryCapacity. This family maps LedFlashEnable where the other RF types have
        // LEDBlinkMode, and it has no AuditTrailLevel. NTCR25 and NTCBConst share the NTC 1 group
        // with the Wifi logger's input 1 members.
        builder.ForProperty(_ => _.FirmwareId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PropertyId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.FirmwareVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBNumber)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCDate)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.TempSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.TempSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.LedFlashEnable)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.NTCR25)
            .HasCategory(CategoryNtc1)
        .ForProperty(_ => _.NTCBConst)
            .HasCategory(CategoryNtc1);

        // The same rules repeated for the V2 class. A change to one list usually needs the same
        // change here.
        builderV2.ForProperty(_ => _.FirmwareId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PropertyId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.FirmwareVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBNumber)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCDate)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.TempSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.TempSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.LedFlashEnable)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.NTCR25)
            .HasCategory(CategoryNtc1)
        .ForProperty(_ => _.NTCBConst)
            .HasCategory(CategoryNtc1);

        // V1 entries first, then V2.
        return [.. builder.GetData(), .. builderV2.GetData()];
    }

    #endregion Mini-Logger

    #region Mini-Logger-ADC

    /// <summary>
    /// V2 differs from V1 only by AdcSubType, which joins the min and max values under ADC 1.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesRfMiniLoggerAdc()
    {
        // V1 builder for the ADC mini logger.
        var builder = new PropertyInfoMapperBuilder<PropertiesData2_RfMiniLoggerAdc>();
        // V2 builder. Its chain below adds one member over V1.
        var builderV2 = new PropertyInfoMapperBuilder<PropertiesData2_V2_RfMiniLoggerAdc>();

        // The chain names 13 members, eight of them hidden. The min and max values go under ADC 1,
        // and the simulation pair goes under Fixed Values.
        builder.ForProperty(_ => _.FirmwareId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PropertyId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.FirmwareVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBNumber)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCDate)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.AdcSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.AdcSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.AdcMinValue)
            .HasCategory(CategoryAdcIn1)
        .ForProperty(_ => _.AdcMaxValue)
            .HasCategory(CategoryAdcIn1)
        .ForProperty(_ => _.LedFlashEnable)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false);

        // The chain names 14 members: the V1 list with AdcSubType inserted after the simulation
        // pair. Every other line matches V1 exactly, so edit both chains together.
        builderV2.ForProperty(_ => _.FirmwareId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PropertyId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.FirmwareVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBNumber)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCDate)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.AdcSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.AdcSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.AdcSubType)
            .HasCategory(CategoryAdcIn1)
        .ForProperty(_ => _.AdcMinValue)
            .HasCategory(CategoryAdcIn1)
        .ForProperty(_ => _.AdcMaxValue)
            .HasCategory(CategoryAdcIn1)
        .ForProperty(_ => _.LedFlashEnable)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false);

        // V1 entries first, then V2, as one collection.
        return [.. builder.GetData(), .. builderV2.GetData()];
    }

    #endregion Mini-Logger-ADC

    #region Mini-Logger-BoschBT

    /// <summary>
    /// Temperature and pressure simulation pairs both go under Fixed Values.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesRfMiniLoggerBoschBT()
    {
        // PropertiesData_RfMiniLoggerBoschBT is the one mini logger class here without the
        // PropertiesData2 prefix, yet its chain uses the same identification members as the
        // others.
        var builder = new PropertyInfoMapperBuilder<PropertiesData_RfMiniLoggerBoschBT>();

        // The chain names 15 members, eight of them hidden. LedFlashEnable stays in Device with no
        // IsBrowsable call.
        builder.ForProperty(_ => _.FirmwareId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PropertyId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.FirmwareVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBNumber)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCDate)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.TempSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.TempSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.PressureSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.PressureSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.LedFlashEnable)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false);

        // Adds 15 keys. Pressure simulation members appear only in this mapping.
        return builder.GetData();
    }

    #endregion Mini-Logger-BoschBT

    #region Mini-Logger-BoschHT

    /// <summary>
    /// Temperature and humidity simulation pairs both go under Fixed Values.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesRfMiniLoggerBoschHT()
    {
        var builder = new PropertyInfoMapperBuilder<PropertiesData2_RfMiniLoggerBoschHT>();

        // The chain names 15 members: the shared mini logger lines plus temperature and humidity
        // simulation pairs. It matches BoschBT except that humidity takes the place of pressure.
        builder.ForProperty(_ => _.FirmwareId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PropertyId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.FirmwareVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBNumber)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCDate)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.TempSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.TempSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.HumiSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.HumiSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.LedFlashEnable)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false);

        // Adds 15 keys. The humidity pair here shares its member names with the HCD mappings' pair
        // but is keyed on a different class.
        return builder.GetData();
    }

    #endregion Mini-Logger-BoschHT

    #region Mini-Logger-DI

    /// <summary>
    /// V1 and V2 carry the same entries. Only identification, LED and battery fields are mapped for
    /// this type.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesRfMiniLoggerDi()
    {
        // V1 builder for the DI mini logger.
        var builder = new PropertyInfoMapperBuilder<PropertiesData2_RfMiniLoggerDi>();
        // V2 builder. Its chain below is identical to the V1 chain.
        var builderV2 = new PropertyInfoMapperBuilder<PropertiesData2_V2_RfMiniLoggerDi>();

        // The chain names nine members, eight of them hidden, so LedFlashEnable is the only one
        // with no IsBrowsable call. No input or simulation member is mapped for this device type.
        builder.ForProperty(_ => _.FirmwareId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PropertyId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.FirmwareVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBNumber)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCDate)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.LedFlashEnable)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false);

        // Repeats the same nine lines as V1, this time for PropertiesData2_V2_RfMiniLoggerDi.
        builderV2.ForProperty(_ => _.FirmwareId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PropertyId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.FirmwareVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBNumber)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCDate)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.LedFlashEnable)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false);

        // The combined result has 18 entries: the nine V1 keys followed by the nine V2 keys.
        return [.. builder.GetData(), .. builderV2.GetData()];
    }

    #endregion Mini-Logger-DI

    #region Mini-Logger-Light

    /// <summary>
    /// Only the light simulation pair is added beyond the common mini-logger entries.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesRfMiniLoggerLight()
    {
        var builder = new PropertyInfoMapperBuilder<PropertiesData2_RfMiniLoggerLight>();

        // The chain names 13 members: the seven hidden identification members, the light
        // simulation pair under Fixed Values, LedFlashEnable, and a hidden BatteryCapacity.
        builder.ForProperty(_ => _.FirmwareId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PropertyId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.FirmwareVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBNumber)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.PCBVersion)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCId)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.RPCDate)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false)
        .ForProperty(_ => _.LightSimulationEnable)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.LightSimulationValue)
            .HasCategory(CategoryFixedValues)
        .ForProperty(_ => _.LedFlashEnable)
            .HasCategory(CategoryDevice)
        .ForProperty(_ => _.BatteryCapacity)
            .HasCategory(CategoryDevice)
            .IsBrowsable(false);

        // Adds 13 keys, the last block the constructor appends.
        return builder.GetData();
    }

    #endregion Mini-Logger-Light

    /// <summary>
    /// Maps app-level settings rather than device properties. These share the same table, so
    /// SettingsData members must not collide with any device key.
    /// </summary>
    private static ICollection<(PropertyInfo PropertyInfo, PropertyInfoData Data)> MapPropertiesSettings()
    {
        // The constructor appends the settings mapping first, so if a settings key ever collided
        // with a device key, the throw would come from the later device call, not from here.
        var builder = new PropertyInfoMapperBuilder<SettingsData>();

        // Units, language, display decimals, history and trend settings each get their own
        // category. The two auto-confirm options for Wifi dialogs are grouped under Dialog.
        builder.ForProperty(_ => _.AppLanguage)
            .HasCategory(CategoryLanguage)
        .ForProperty(_ => _.TempUnit)
            .HasCategory(CategoryUnits)
        .ForProperty(_ => _.PressureUnit)
            .HasCategory(CategoryUnits)
        .ForProperty(_ => _.HumiUnit)
            .HasCategory(CategoryUnits)
        .ForProperty(_ => _.DiffPressureUnit)
            .HasCategory(CategoryUnits)
        .ForProperty(_ => _.CO2Unit)
            .HasCategory(CategoryUnits)
        .ForProperty(_ => _.Decimals)
            .HasCategory(CategoryDisplay)
        .ForProperty(_ => _.KeepHistoryDuration)
            .HasCategory(CategoryHistory)
        .ForProperty(_ => _.TrendDurationMinutes)
            .HasCategory(CategoryTrend)
        .ForProperty(_ => _.TrendStability)
            .HasCategory(CategoryTrend)
        .ForProperty(_ => _.AutoConfirmDialogWarnConnectSoftApLoseInternet)
            .HasCategory(CategoryDialog)
        .ForProperty(_ => _.AutoConfirmDialogWifiScanFailed)
            .HasCategory(CategoryDialog);

        // The chain names 12 members, each with only a category and no IsBrowsable or IsPassword
        // call.
        return builder.GetData();
    }
}
