// Stand-in for the maker's device library wDevicePortable: the data objects read from and written to a device.
// Each is sent as JSON of its public properties (DevicePayload); device-specific subclasses come from CreateSpecific.
using wDevicePortable.Driver.Enums;
using wDevicePortable.Model;

namespace wDevicePortable.Attributes
{
    /// <summary>Timeout (ms) a command class asks the device to allow its probe before the command.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class AddTimeoutAttribute : Attribute { public int Timeout { get; set; } }
}

namespace wDevicePortable.Driver
{
    public class ProgressEventArgs : EventArgs
    {
        public int Count { get; set; }
        public int Max { get; set; }
    }
}

namespace wDevicePortable.Driver.Identify
{
    public class IdentifyData
    {
        public FirmwareID FirmwareId { get; set; }
        public int PropertyId { get; set; }
        public int FactoryId { get; set; }
        public int StatusId { get; set; }
        public int IdentifyFormat { get; set; }
    }
}

namespace wDevicePortable.Driver.Status
{
    public interface IStatusData_AlarmLimitDisplay { float LowAlarm { get; } float HighAlarm { get; } }
    public interface IStatusData_AlarmLimitDisplayInput1 { IStatusData_AlarmLimitDisplay AlarmLimitDisplayInput1Warning { get; } IStatusData_AlarmLimitDisplay AlarmLimitDisplayInput1Alarm { get; } }
    public interface IStatusData_AlarmLimitDisplayInput2 { IStatusData_AlarmLimitDisplay AlarmLimitDisplayInput2Warning { get; } IStatusData_AlarmLimitDisplay AlarmLimitDisplayInput2Alarm { get; } }
    public interface IStatusData_ConnectedWifi { string ConnectedWifiSsid { get; } }
    public interface IStatusData_DeviceTime { DateTime? DeviceTime { get; } }
    public interface IStatusData_MAC { PhysicalAddress MAC { get; } }
    public interface IStatusData_OnlineMode { bool OnlineMode { get; } }

    public class AlarmLimitDisplay : IStatusData_AlarmLimitDisplay
    {
        public float LowAlarm { get; set; }
        public float HighAlarm { get; set; }
    }

    public class StatusData
    {
        public uint FirmwareVersion { get; set; }
        public string FirmwareVersionString { get; set; }
        public bool? WriteProtected { get; set; }
    }

    /// <summary>Status of LAN devices (loggers, displays, gateway).</summary>
    public class StatusData_Lan : StatusData, IStatusData_MAC, IStatusData_OnlineMode, IStatusData_DeviceTime
    {
        public PhysicalAddress MAC { get; set; }
        public bool OnlineMode { get; set; }
        public DateTime? DeviceTime { get; set; }
    }

    /// <summary>Status of the Wi-Fi loggers (with the display's alarm limits).</summary>
    public class StatusData_WifiLogger : StatusData_Lan, IStatusData_ConnectedWifi, IStatusData_AlarmLimitDisplayInput1, IStatusData_AlarmLimitDisplayInput2
    {
        public string ConnectedWifiSsid { get; set; }
        public AlarmLimitDisplay AlarmLimitDisplayInput1Warning { get; set; }
        public AlarmLimitDisplay AlarmLimitDisplayInput1Alarm { get; set; }
        public AlarmLimitDisplay AlarmLimitDisplayInput2Warning { get; set; }
        public AlarmLimitDisplay AlarmLimitDisplayInput2Alarm { get; set; }
        IStatusData_AlarmLimitDisplay IStatusData_AlarmLimitDisplayInput1.AlarmLimitDisplayInput1Warning => AlarmLimitDisplayInput1Warning;
        IStatusData_AlarmLimitDisplay IStatusData_AlarmLimitDisplayInput1.AlarmLimitDisplayInput1Alarm => AlarmLimitDisplayInput1Alarm;
        IStatusData_AlarmLimitDisplay IStatusData_AlarmLimitDisplayInput2.AlarmLimitDisplayInput2Warning => AlarmLimitDisplayInput2Warning;
        IStatusData_AlarmLimitDisplay IStatusData_AlarmLimitDisplayInput2.AlarmLimitDisplayInput2Alarm => AlarmLimitDisplayInput2Alarm;
    }

    /// <summary>Status of radio devices.</summary>
    public class StatusData_Rf : StatusData, IStatusData_DeviceTime
    {
        public DateTime? DeviceTime { get; set; }
    }
}

namespace wDevicePortable.Driver.Factory
{
    public interface IFactoryData_DeviceTypeFlags { uint DeviceTypeFlags { get; } }
    public interface IFactoryData_MAC { PhysicalAddress MAC { get; } }

    public class FactoryData
    {
        public uint Serial { get; set; }
        public DeviceType DeviceType { get; set; }
        public uint PCBVersion { get; set; }
        public string RPC { get; set; }
    }

    public class FactoryData_Lan : FactoryData, IFactoryData_MAC { public PhysicalAddress MAC { get; set; } }

    public class FactoryData_Rf : FactoryData, IFactoryData_DeviceTypeFlags { public uint DeviceTypeFlags { get; set; } }
}

namespace wDevicePortable.Driver.Measurement
{
    public interface IMeasurementData_Base { }
    public interface IMeasurementData_MeasureTime { DateTime MeasureTime { get; } }

    public class MeasurementValue
    {
        public float Value { get; set; }
        public MeasurePointType ValueType { get; set; }
        public MeasurePointFlags ValueFlags { get; set; }
    }

    public class MeasurementData : IMeasurementData_Base, IMeasurementData_MeasureTime
    {
        public uint Serial { get; set; }
        public DateTime MeasureTime { get; set; }
        public MeasurementValue[] Values { get; set; } = [];

        /// <summary>The index-th value of that type, or null.</summary>
        public MeasurementValue ValueByType(int index, MeasurePointType type) => Values?.Where(v => v.ValueType == type).ElementAtOrDefault(index);
    }
}

namespace wDevicePortable.Driver.Log
{
    public class LogDataEntry
    {
        public DateTime Timestamp { get; set; }
        /// <summary>Per measure type the values of its channels (index = channel, NaN = missing).</summary>
        public Dictionary<MeasurePointType, List<float>> MeasureValues { get; set; } = new();
    }

    /// <summary>Log entries between From and To (UTC).</summary>
    public class LogData
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public List<LogDataEntry> Data { get; set; } = new();
    }
}

namespace wDevicePortable.Driver.Event
{
    public class EventEntry
    {
        public DateTime Timestamp { get; set; }
        public int Type { get; set; }
        public string FormatParameter { get; set; }
    }

    public class EventData { public List<EventEntry> Events { get; set; } = new(); }
}

namespace wDevicePortable.Driver.Event2
{
    public class DeviceEventEntry
    {
        public DateTime Timestamp { get; set; }
        public int Level { get; set; }
        public int Type { get; set; }
        public string Parameter { get; set; }
    }

    public class EventData2
    {
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
        public List<DeviceEventEntry> DeviceEvents { get; set; } = new();
    }
}

namespace wDevicePortable.Driver.AdjustInfo
{
    public class AcquiredEntry { public float Reference { get; set; } }

    /// <summary>Adjust state of one measure point; counts of 255 mean none.</summary>
    public class AdjustInfoData
    {
        public byte Index { get; set; }
        public MeasurePointType ValueType { get; set; }
        public byte MaxAcquireCount { get; set; }
        public byte AcquiredCount { get; set; }
        public AcquiredEntry[] Acquired { get; set; } = [];
        public byte FactoryAdjustCount { get; set; }
        public DateTime FactoryAdjustDate { get; set; }
        public float[] FactoryAdjustRefs { get; set; } = [];
        public byte UserAdjustCount { get; set; }
        public DateTime UserAdjustDate { get; set; }
        public float[] UserAdjustRefs { get; set; } = [];
    }
}

namespace wDevicePortable.Driver.AcquireAdjust_Generic
{
    public class AdjustInfoGeneric : wDevicePortable.Driver.AdjustInfo.AdjustInfoData
    {
        public MeasurePointType AdjustValueType { get; set; }
        public int AnswerOffset { get; set; }
        public ushort? ProbeCommunicationTimeoutMilliseconds { get; set; }
    }

    public class AcquireDataUserGeneric
    {
        public byte Index { get; set; }
        public MeasurePointType AdjustValueType { get; set; }
        public float RefValue { get; set; }
        public float MeasureValue { get; set; }
        public float TempValue { get; set; }
        public DateTime AcquireDate { get; set; }
        public ushort? ProbeCommunicationTimeoutMilliseconds { get; set; }
    }

    public class AdjustDataUserGeneric
    {
        public byte Index { get; set; }
        public MeasurePointType AdjustValueType { get; set; }
        public DateTime AdjustDate { get; set; }
        public bool DeleteAcquired { get; set; }
        public ushort? ProbeCommunicationTimeoutMilliseconds { get; set; }
    }

    public class ResetAdjustDataUserGeneric
    {
        public byte Index { get; set; }
        public MeasurePointType AdjustValueType { get; set; }
        public DateTime ResetDate { get; set; }
        public ushort? ProbeCommunicationTimeoutMilliseconds { get; set; }
    }

    public class DeleteAcquiredDataUserGeneric
    {
        public byte Index { get; set; }
        public MeasurePointType AdjustValueType { get; set; }
        /// <summary>0xFF deletes all acquired points.</summary>
        public byte DeleteIndex { get; set; }
        public ushort? ProbeCommunicationTimeoutMilliseconds { get; set; }
    }
}

namespace wDevicePortable.Driver.AcquireUser
{
    public interface IAcquireDataUserWithMeasure_Base { float MeasureValue { get; set; } }
    public interface IAcquireDataUserWithTemp_Base { float TempMeasureValue { get; set; } }

    public class AcquireDataUser
    {
        public byte Index { get; set; }
        public MeasurePointType ValueType { get; set; }
        public float RefValue { get; set; }
        public DateTime AcquireDate { get; set; }
    }
}

namespace wDevicePortable.Driver.AdjustUser
{
    public class AdjustDataUser
    {
        public byte Index { get; set; }
        public MeasurePointType ValueType { get; set; }
        public DateTime AdjustDate { get; set; }
        public bool DeleteAcquired { get; set; }
    }
}

namespace wDevicePortable.Driver.ResetAdjustUser
{
    public class ResetAdjustDataUser
    {
        public byte Index { get; set; }
        public MeasurePointType ValueType { get; set; }
        public DateTime ResetDate { get; set; }
    }
}

namespace wDevicePortable.Driver.DeleteAcquiredUser
{
    public class DeleteAcquiredDataUser
    {
        public byte Index { get; set; }
        public MeasurePointType ValueType { get; set; }
        public byte DeleteIndex { get; set; }
    }
}

namespace wDevicePortable.Driver.FirmwareUpdate
{
    /// <summary>A firmware image; writing it reports progress through ProgressEvent.</summary>
    public class FirmwareUpdateData
    {
        public byte[] FirmwareData { get; set; } = [];
        public event EventHandler<ProgressEventArgs> ProgressEvent;
        internal void OnProgress(ProgressEventArgs e) => ProgressEvent?.Invoke(this, e);
    }

    /// <summary>Tells a radio device to get ready for a firmware update.</summary>
    public class FirmwareUpdateData_Rf_Init { }
}

namespace wDevicePortable.Driver.Test
{
    /// <summary>Restarts the device.</summary>
    public class TestDataReset { }
    /// <summary>Resets a LAN device's network settings.</summary>
    public class TestDataReset_LanDevices { }
    /// <summary>Clears the data log.</summary>
    public class TestDataClearDataLog { }
    /// <summary>Toggles the digital output at Index.</summary>
    public class TestDataSwitchValue { public byte Index { get; set; } }
}

namespace wDevicePortable.Driver.DeleteLogData
{
    /// <summary>Clears the data log (devices without the test command).</summary>
    public class DeleteLogDataData { }
}

namespace wDevicePortable.Driver.RfUnpair
{
    public class RfUnpairData { }
}

namespace wDevicePortable.Driver.WifiConfiguration
{
    /// <summary>One of the Wi-Fi logger's ten stored networks.</summary>
    public class WifiConnectionData_WifiLogger
    {
        public int Index { get; set; }
        public string SSID { get; set; }
        public string Password { get; set; }
        public DateTime LastUsed { get; set; }
    }
}

namespace wDevicePortable.Driver.SensorData
{
    /// <summary>One point of an NTC sensor curve.</summary>
    public class NtcCurveSensorDataEntry
    {
        public float Temperature { get; set; }
        public float Resistance { get; set; }
    }

    /// <summary>The NTC curve stored in a device, under the name of its file.</summary>
    public class NtcCurveSensorData
    {
        public string Name { get; set; }
        public NtcCurveSensorDataEntry[] Entries { get; set; } = [];
    }
}
