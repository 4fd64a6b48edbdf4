/*
 * Describes one RMS device driver bound to a port type and address: identity, status, capability
 * flags, and async operations for reading, writing, logging, firmware update, reset and
 * adjustment. Each async method returns a RoModbusProtocoll.Status, either alone or paired with
 * the data read. The discovery code calls ReadIdentify and reads Identify only after the status is
 * Ok.
 */
using wDevicePortable.Driver;
using wDevicePortable.Driver.AdjustInfo;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Log;
using static wDevicePortable.PortDriver.RoModbusProtocoll;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Interfaces
{
    public interface IRmsDevice
    {
        Type PortType { get; }
        string PortAddress { get; }
        int Timeout { get; set; }
        IList<object> Properties { get; }
        Rms.RmsDeviceIdentify Identify { get; }
        Rms.RmsDeviceStatus Status { get; }
        bool IdentifyRestored { get; }

        bool HasMeasurement { get; }
        bool HasAdjust { get; }
        bool HasLogging { get; }
        bool HasAuditTrail { get; }
        bool HasRmsPairing { get; }
        bool IsNetworkDevice { get; }
        bool HasSwitchValueAction { get; }
        bool HasResetCommand { get; }

        /// <summary>
        /// Discovery treats Ok as the device being present and then uses Identify's FirmwareId and
        /// PropertyId to build a better-fitting driver.
        /// </summary>
        Task<Status> ReadIdentify(CancellationToken cancellationToken = default);
        Task<Status> ReadStatus(CancellationToken cancellationToken = default);

        T CreateSpecific<T>() where T : class;

        /// <summary>
        /// Takes an instance of the type to read and returns the status together with the data.
        /// </summary>
        Task<(Status Status, T Data)> Read<T>(T instance, CancellationToken cancellationToken = default, Action<decimal> progressPercentCallback = null) where T : class;
        Task<(Status Status, LogData Data)> ReadLogData(DateTime fromUtc, DateTime toUtc, CancellationToken cancellationToken, Action<decimal> progressPercentCallback);

        Task<Status> Write<T>(T data, CancellationToken cancellationToken = default) where T : class;

        Task<Status> WriteProperties(CancellationToken cancellationToken = default);
        Task<Status> ReadProperties(CancellationToken cancellationToken = default);

        Task<Status> UpdateFirmware(Stream fwData, Action<decimal> progressPercentCallback, CancellationToken cancellationToken = default);
        Task<Status> ResetDevice(CancellationToken cancellationToken = default);

        /// <summary>
        /// Discovery calls this with the serial and device type from a UDP answer when reading the
        /// identify failed.
        /// </summary>
        void RestoreIdentify(Rms.RmsDeviceIdentify identify);

        /// <summary>
        /// ReadAdjustInfo and the methods below all address a point by an index and a
        /// MeasurePointType; only ReadAdjustInfo returns data beside the status.
        /// </summary>
        Task<(Status Status, AdjustInfoData Result)> ReadAdjustInfo(int index, MeasurePointType measureType, CancellationToken cancellationToken = default);
        Task<Status> Acquire(int index, MeasurePointType measureType, float value, float reference, float temperature, CancellationToken cancellationToken = default);
        Task<Status> Adjust(int index, MeasurePointType measureType, CancellationToken cancellationToken = default);
        Task<Status> ResetAdjust(int index, MeasurePointType measureType, CancellationToken cancellationToken = default);

        Task<Status> DeleteAcquired(int index, MeasurePointType measureType, int deleteIndex, CancellationToken cancellationToken = default);
        Task<Status> DeleteAllAcquired(int index, MeasurePointType measureType, CancellationToken cancellationToken = default);
    }
}
