/*
 * Wraps a wBaseDeviceAsync port driver and exposes device commands as async methods that return a
 * Modbus status: identify, status, properties, log data, firmware update, reset and adjust
 * operations. Every command that talks to the device goes through Read or Write. Those two hold a
 * single-slot semaphore so only one request reaches the shared BaseDevice at a time, and they
 * attach progress handlers only for the length of the call. ReadIdentify, or RestoreIdentify with
 * saved data, must run first, because both hand the identify data to BaseDevice and rebuild the
 * Properties list. The capability flags are virtual so subclasses can override them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Brasatra.RMS.Utilities.Extensions;
using wDevicePortable.Attributes;
using wDevicePortable.Driver;
using wDevicePortable.Driver.AcquireAdjust_Generic;
using wDevicePortable.Driver.AdjustInfo;
using wDevicePortable.Driver.DeleteAcquiredUser;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Factory;
using wDevicePortable.Driver.FirmwareUpdate;
using wDevicePortable.Driver.Identify;
using wDevicePortable.Driver.Log;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.Driver.Properties;
using wDevicePortable.Driver.ResetAdjustUser;
using wDevicePortable.Driver.Status;
using wDevicePortable.Driver.Test;
using wDevicePortable.Model;
using static wDevicePortable.PortDriver.RoModbusProtocoll;
using ModbusStatus = wDevicePortable.PortDriver.RoModbusProtocoll.Status;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Rms
{
    /// <summary>
    /// Represents a device with basic functions.<br/>
    /// Specific devices has to inherit this class.
    /// </summary>
    public class RmsDevice : IRmsDevice
    {
        /// <inheritdoc />
        public System.Type PortType => this.BaseDevice.PortType;

        /// <inheritdoc />
        public string PortAddress => this.BaseDevice.PortAddress;

        /// <inheritdoc />
        public int Timeout
        {
            // Read raises this value for measurement requests and restores it afterwards, so
            // reading Timeout while such a request runs returns the raised value.
            get => this.BaseDevice.Timeout;
            set => this.BaseDevice.Timeout = value;
        }

        /// <inheritdoc />
        public RmsDeviceIdentify Identify { get; private set; }

        /// <inheritdoc />
        public RmsDeviceStatus Status { get; protected set; }

        /// <inheritdoc />
        public bool IdentifyRestored { get; private set; }

        /// <inheritdoc />
        public virtual bool HasMeasurement => true;

        /// <inheritdoc />
        public virtual bool HasAdjust => true;

        /// <inheritdoc />
        public virtual bool HasLogging => true;

        /// <inheritdoc />
        public virtual bool HasAuditTrail => true;

        /// <inheritdoc />
        public virtual bool HasRmsPairing => true;

        /// <inheritdoc />
        public virtual bool IsNetworkDevice => true;

        /// <inheritdoc />
        public virtual bool HasSwitchValueAction => false;

        /// <inheritdoc />
        public virtual bool HasResetCommand => true;

        /// <summary>
        /// Gets the base device.
        /// </summary>
        protected wBaseDeviceAsync BaseDevice { get; }

        /// <inheritdoc />
        public IList<object> Properties { get; } = new List<object>();

        /// <summary>
        /// Gets the additional offset of devices answer bytes.
        /// Is applied to cast read adjust info data into generic object.
        /// </summary>
        protected virtual int AdjustCommandsReadAdjustInfoAnswerOffset => 0;

        /// <summary>
        /// Gets a value indicating whether the adjust command attributes *prewrite probe timeout* should be used.
        /// </summary>
        protected virtual bool AdjustCommandsPrewriteProbeTimeout => false;

        /// <summary>
        /// Gets the communication lock to ensure only one command is executed at a time.
        /// </summary>
        private readonly SemaphoreSlim _communicationLock = new(1, 1);

        /// <summary>
        /// Creates a new instance of <see cref="RmsDevice"/>.
        /// </summary>
        /// <param name="portType">The port type (TCP, COM,...)</param>
        /// <param name="portAddress">The port address (e.g. 127.0.0.1:4000)</param>
        internal RmsDevice(System.Type portType, string portAddress)
        {
            // The base device is created once here and never replaced. All communication, identify
            // state and timeout live on this single instance, which is why access to it is
            // serialized by _communicationLock.
            this.BaseDevice = new wBaseDeviceAsync(portType, portAddress);
        }

        /// <inheritdoc />
        public async Task<Status> ReadIdentify(CancellationToken cancellationToken = default)
        {
            // Cleared first so that any early return below leaves Identify null instead of keeping
            // data from an earlier call.
            this.Identify = null;

            // identify
            var resultIdentify = await this.Read(new IdentifyData(), cancellationToken);
            // Each of the three reads takes and releases the lock separately, so other commands
            // can run between them. The first non-Ok status is returned as is and the later reads
            // are skipped.
            if (resultIdentify.Status is { } status and not ModbusStatus.Ok)
                return status;

            // BaseDevice receives the identify data before CreateSpecific is called for the status
            // and factory reads, and InitProperties rebuilds Properties from the same identify.
            this.BaseDevice.SetIdentify(resultIdentify.Data);
            this.InitProperties();

            // read status
            var resultStatus = await this.Read(this.BaseDevice.CreateSpecific<StatusData>(), cancellationToken);
            if (resultStatus.Status is { } status1 && status1 != ModbusStatus.Ok)
                return status1;

            // read factory
            var resultFactory = await this.Read(this.BaseDevice.CreateSpecific<FactoryData>(), cancellationToken);
            // Past this check, if the factory data implements IFactoryData_DeviceTypeFlags with a
            // non-null value, those flags become DeviceType below; otherwise the plain DeviceType
            // field is used.
            if (resultFactory.Status is { } status2 && status2 != ModbusStatus.Ok)
                return status2;

            // create identify object
            this.Identify = new RmsDeviceIdentify
            {
                Identify = resultIdentify.Data,
                Serial = (int)resultFactory.Data.Serial,
                FirmwareVersion = (int)resultStatus.Data.FirmwareVersion,
                FirmwareVersionString = resultStatus.Data.FirmwareVersionString,
                DeviceType = (resultFactory.Data as IFactoryData_DeviceTypeFlags)?.DeviceTypeFlags is { } flags ? (int)flags : (int)resultFactory.Data.DeviceType,
                Version = (int)resultFactory.Data.PCBVersion,
                RPC = resultFactory.Data.RPC,
            };

            // The MAC is taken from the status data if it exposes one, else from the factory data,
            // else a new PhysicalAddress is used. Each byte is written as two uppercase hex digits
            // joined by hyphens, so bytes 0x0A, 0xFF give "0A-FF".
            var physicalAddress = (resultStatus.Data as IStatusData_MAC)?.MAC ??
                                  (resultFactory.Data as IFactoryData_MAC)?.MAC ?? new PhysicalAddress();
            this.Identify.MacAddess = string.Join(
                '-',
                physicalAddress.GetAddressBytes().Select(x => x.ToString("X2")));


            // apply status values to device status
            this.ApplyStatus(resultStatus.Data);

            // Marks the identify as read from the device, unlike RestoreIdentify, which sets this
            // flag to true without any communication.
            this.IdentifyRestored = false;
            return ModbusStatus.Ok;
        }

        /// <inheritdoc />
        public T CreateSpecific<T>()
            where T : class
        {
            // Only creates the object; nothing is sent to the device.
            return this.BaseDevice.CreateSpecific<T>();
        }

        /// <inheritdoc />
        public async Task<(Status Status, T Data)> Read<T>(
            T instance,
            CancellationToken cancellationToken = default,
            Action<decimal> progressPercentCallback = null)
            where T : class
        {
            // WaitAsync sits outside the try, so a cancellation while waiting throws before the
            // slot is taken and never reaches the Release in finally. The lock is not reentrant:
            // calling Read or Write from inside another such call on the same instance, for
            // example from a progress callback, would wait forever.
            await this._communicationLock.WaitAsync(cancellationToken);
            try
            {
                // Converts driver progress to percent: Count is divided by Max (at least 1, to
                // avoid division by zero), multiplied by 100, then passed through Limit(0, 100).
                // For example, Count 30 of Max 120 gives 25, and Max 0 with Count 1 gives 100.
                void ProgressEvent(object _, ProgressEventArgs progressEventArgs) =>
                    progressPercentCallback?.Invoke(
                        ((decimal)progressEventArgs.Count
                         / Math.Max(progressEventArgs.Max, 1)
                         * 100).Limit(0m, 100m));

                // Captured so the finally block can undo the measurement-specific increase even
                // when ReadAsync throws or is cancelled.
                var initialTimeout = this.BaseDevice.Timeout;
                try
                {
                    // need longer time for wla
                    if (instance is IMeasurementData_Base)
                        this.BaseDevice.Timeout += 5000;

                    // The handler is attached to the shared BaseDevice only for this call and
                    // detached in finally; leaving it attached would forward progress from later
                    // reads to this caller's callback.
                    this.BaseDevice.ProgressEvent += ProgressEvent;
                    var status = await this.BaseDevice.ReadAsync(instance, cancellationToken);
                    // The same instance that was passed in is returned, filled by ReadAsync,
                    // together with the status; callers get the object back even when the status
                    // is not Ok.
                    return (status, instance);
                }
                finally
                {
                    // restore initial timeout
                    this.BaseDevice.Timeout = initialTimeout;
                    this.BaseDevice.ProgressEvent -= ProgressEvent;
                }
            }
            finally
            {
                this._communicationLock.Release();
            }
        }

        /// <inheritdoc />
        public async Task<(Status Status, LogData Data)> ReadLogData(
            DateTime fromUtc,
            DateTime toUtc,
            CancellationToken cancellationToken,
            Action<decimal> progressPercentCallback)
        {
            // An end time in the future is capped to the current UTC time rounded to the nearest
            // second, and the capped value is also what the entry filter below uses.
            if (toUtc > DateTime.UtcNow)
                toUtc = DateTime.UtcNow
                    .RoundToNearest(TimeSpan.FromSeconds(1));

            var data = this.BaseDevice.CreateSpecific<LogData>();
            data.From = fromUtc;
            data.To = toUtc;

            // Read holds the communication lock for the whole transfer and forwards its progress
            // as a percentage.
            var result = await this.Read(data, cancellationToken, progressPercentCallback);
            var (status, logData) = result;
            // On success the entries are narrowed to the inclusive range fromUtc to toUtc. Because
            // LogData is a reference type, the list replaced here is the one inside the returned
            // result tuple.
            if (status == ModbusStatus.Ok)
            {
                // filter entries
                logData.Data = logData.Data
                    .Where(t => t.Timestamp >= fromUtc && t.Timestamp <= toUtc)
                    .ToList();
            }

            return result;
        }

        /// <inheritdoc />
        public async Task<Status> Write<T>(T data, CancellationToken cancellationToken = default)
            where T : class
        {
            // Uses the same lock as Read, so reads and writes never overlap on the shared
            // BaseDevice; it is awaited before the try for the same reason as in Read.
            await this._communicationLock.WaitAsync(cancellationToken);
            try
            {
                return await this.BaseDevice.WriteAsync(data, cancellationToken);
            }
            finally
            {
                this._communicationLock.Release();
            }
        }

        /// <inheritdoc />
        public async Task<Status> ReadProperties(CancellationToken cancellationToken = default)
        {
            // Properties is empty until ReadIdentify or RestoreIdentify has run InitProperties; in
            // that case the loop sends nothing and Ok is returned. Reads run in list order and
            // stop at the first non-Ok status.
            foreach (var property in this.Properties)
            {
                var result = await this.Read(property, cancellationToken);
                if (result.Status is not ModbusStatus.Ok)
                    return result.Status;
            }

            return ModbusStatus.Ok;
        }

        /// <inheritdoc />
        public virtual async Task<Status> WriteProperties(CancellationToken cancellationToken = default)
        {
            foreach (var property in this.Properties)
            {
                // Writes stop at the first failure, so earlier properties may already be on the
                // device when an error is returned.
                var result = await this.Write(property, cancellationToken);
                if (result is not ModbusStatus.Ok)
                    return result;
            }

            return ModbusStatus.Ok;
        }

        /// <inheritdoc />
        public async Task<Status> ReadStatus(CancellationToken cancellationToken = default)
        {
            // read status
            var resultStatus = await this.Read(this.BaseDevice.CreateSpecific<StatusData>(), cancellationToken);
            // Status is replaced only on success; after a failed read the previous Status object
            // is kept.
            if (resultStatus.Status is ModbusStatus.Ok)
            {
                this.ApplyStatus(resultStatus.Data);
            }

            return resultStatus.Status;
        }

        /// <inheritdoc />
        public async Task<Status> UpdateFirmware(
            Stream fwData,
            Action<decimal> progressPercentCallback,
            CancellationToken cancellationToken = default)
        {
            void ProgressEvent(object _, ProgressEventArgs progressEventArgs) =>
                progressPercentCallback?.Invoke(
                    ((decimal)progressEventArgs.Count
                     / Math.Max(progressEventArgs.Max, 1)
                     * 100).Limit(0m, 100m));

            // The whole stream is read into memory using its Length cast to int, so the stream
            // must support Length.
            var bytes = await fwData.ReadBytesAsync((int)fwData.Length);

            var data = this.BaseDevice.CreateSpecific<FirmwareUpdateData>();
            data.FirmwareData = bytes;
            // Firmware progress comes from the FirmwareUpdateData object itself, not from
            // BaseDevice, and Write takes no progress callback, so the handler is attached here
            // around the Write call.
            data.ProgressEvent += ProgressEvent;
            var result = await this.Write(data, cancellationToken);
            data.ProgressEvent -= ProgressEvent;

            return result;
        }

        /// <inheritdoc />
        public async Task<Status> ResetDevice(CancellationToken cancellationToken = default)
        {
            // Sends a TestDataReset write. The returned status only reports that write; Identify
            // and Status are left unchanged.
            return await this.Write(this.BaseDevice.CreateSpecific<TestDataReset>(), cancellationToken);
        }

        /// <inheritdoc />
        public void RestoreIdentify(RmsDeviceIdentify identify)
        {
            // Restores a saved identify without contacting the device: BaseDevice and Identify are
            // set from it and Properties is rebuilt, but Status is not refreshed. A null identify
            // throws at identify.Identify before any state changes.
            this.BaseDevice.SetIdentify(identify.Identify);
            this.Identify = identify;

            this.InitProperties();

            this.IdentifyRestored = true;
        }

        /// <inheritdoc />
        public async Task<(Status Status, AdjustInfoData Result)> ReadAdjustInfo(
            int index,
            MeasurePointType measureType,
            CancellationToken cancellationToken = default)
        {
            // Index is cast to byte, which keeps only the low 8 bits unless overflow checking is
            // enabled (300 becomes 44). ProbeCommunicationTimeoutMilliseconds stays null unless
            // the subclass enables AdjustCommandsPrewriteProbeTimeout and the command type carries
            // AddTimeoutAttribute. AnswerOffset comes from the overridable
            // AdjustCommandsReadAdjustInfoAnswerOffset.
            var data = new AdjustInfoGeneric
            {
                ProbeCommunicationTimeoutMilliseconds = GetAdjustCommandProbeTimeout<AdjustInfoGeneric>(),
                Index = (byte)index,
                AnswerOffset = this.AdjustCommandsReadAdjustInfoAnswerOffset,
                AdjustValueType = measureType,
            };

            var result = await this.Read(data, cancellationToken);
            return (result.Status, result.Data);
        }

        /// <inheritdoc />
        public async Task<Status> Acquire(
            int index,
            MeasurePointType measureType,
            float value,
            float reference,
            float temperature,
            CancellationToken cancellationToken = default)
        {
            // The measured value, reference value and temperature are stored together, with the
            // current UTC time as the acquisition date; the outcome is known only through the
            // returned status.
            var acquire = new AcquireDataUserGeneric
            {
                ProbeCommunicationTimeoutMilliseconds = GetAdjustCommandProbeTimeout<AcquireDataUserGeneric>(),
                Index = (byte)index,
                AdjustValueType = measureType,
                RefValue = reference,
                MeasureValue = value,
                TempValue = temperature,
                AcquireDate = DateTime.UtcNow,
            };

            return await this.Write(acquire, cancellationToken);
        }

        /// <inheritdoc />
        public async Task<Status> DeleteAllAcquired(
            int index,
            MeasurePointType measureType,
            CancellationToken cancellationToken = default)
        {
            // Delegates with deleteIndex 0xFF, which reaches the command unchanged as byte 255
            // after the cast in DeleteAcquired.
            return await this.DeleteAcquired(
                index,
                measureType,
                deleteIndex: 0xFF,
                cancellationToken);
        }

        /// <inheritdoc />
        public async Task<Status> DeleteAcquired(
            int index,
            MeasurePointType measureType,
            int deleteIndex,
            CancellationToken cancellationToken = default)
        {
            // Index and DeleteIndex are both cast to byte, so values above 255 are truncated the
            // same way for both.
            var deleteData = new DeleteAcquiredDataUserGeneric
            {
                ProbeCommunicationTimeoutMilliseconds = GetAdjustCommandProbeTimeout<DeleteAcquiredDataUserGeneric>(),
                Index = (byte)index,
                AdjustValueType = measureType,
                DeleteIndex = (byte)deleteIndex,
            };

            return await this.Write(deleteData, cancellationToken);
        }

        /// <inheritdoc />
        public async Task<Status> Adjust(
            int index,
            MeasurePointType measureType,
            CancellationToken cancellationToken = default)
        {
            // DeleteAcquired is always true, so every adjust sent through this method carries that
            // flag; AdjustDate is the current UTC time.
            var data = new AdjustDataUserGeneric
            {
                ProbeCommunicationTimeoutMilliseconds = GetAdjustCommandProbeTimeout<AdjustDataUserGeneric>(),
                Index = (byte)index,
                AdjustDate = DateTime.UtcNow,
                AdjustValueType = measureType,
                DeleteAcquired = true,
            };

            return await this.Write(data, cancellationToken);
        }

        /// <inheritdoc />
        public async Task<Status> ResetAdjust(
            int index,
            MeasurePointType measureType,
            CancellationToken cancellationToken = default)
        {
            // Mirrors Adjust but sends a ResetAdjustDataUserGeneric stamped with ResetDate and
            // without the DeleteAcquired flag.
            var data = new ResetAdjustDataUserGeneric
            {
                ProbeCommunicationTimeoutMilliseconds = GetAdjustCommandProbeTimeout<ResetAdjustDataUserGeneric>(),
                Index = (byte)index,
                ResetDate = DateTime.UtcNow,
                AdjustValueType = measureType,
            };

            return await this.Write(data, cancellationToken);
        }

        /// <summary>
        /// Reinitializes the properties. Clears all properties and adds the existing ones.
        /// </summary>
        protected virtual void InitProperties()
        {
            // Clearing first keeps the list free of duplicates when identify is read or restored
            // more than once. Overrides can add device-specific property objects, and
            // ReadProperties and WriteProperties then process every entry in list order.
            this.Properties.Clear();
            this.Properties.Add(this.BaseDevice.CreateSpecific<PropertiesData>()); // generic properties
        }

        /// <summary>
        /// Applies the values from the status data to the device status object.
        /// </summary>
        /// <param name="statusData">The status data.</param>
        private void ApplyStatus(StatusData statusData)
        {
            // Each call replaces the old RmsDeviceStatus with a new one. Values from optional
            // status interfaces stay null when the status data does not implement them.
            // DeviceTimeDeviation is device time minus current UTC time, so a device clock 5
            // seconds ahead gives +5 s, and a null DeviceTime gives null.
            this.Status = new RmsDeviceStatus
            {
                ConnectedWifiSsid = (statusData as IStatusData_ConnectedWifi)?.ConnectedWifiSsid,
                RmsOnline = (statusData as IStatusData_OnlineMode)?.OnlineMode,
                WriteProtected = statusData.WriteProtected,

                // wla | rlg
                DeviceTimeDeviation = statusData is IStatusData_DeviceTime { DeviceTime: { } deviceTime }
                    ? deviceTime - DateTime.UtcNow
                    : null,

                // wla
                AlarmLimitDisplayInput1Warning = (statusData as IStatusData_AlarmLimitDisplayInput1)?.AlarmLimitDisplayInput1Warning,
                AlarmLimitDisplayInput1Alarm = (statusData as IStatusData_AlarmLimitDisplayInput1)?.AlarmLimitDisplayInput1Alarm,
                AlarmLimitDisplayInput2Warning = (statusData as IStatusData_AlarmLimitDisplayInput2)?.AlarmLimitDisplayInput2Warning,
                AlarmLimitDisplayInput2Alarm = (statusData as IStatusData_AlarmLimitDisplayInput2)?.AlarmLimitDisplayInput2Alarm,
            };
        }

        /// <summary>
        /// Gets the *prewrite probe timeout* attribute timeout from the specified class.
        /// </summary>
        /// <typeparam name="T">The type of the class.</typeparam>
        /// <returns>The timeout or <c>null</c> if no attribute defined or <see cref="AdjustCommandsPrewriteProbeTimeout"/> is set to <c>false</c>.</returns>
        private ushort? GetAdjustCommandProbeTimeout<T>()
        {
            // With this switch off, no adjust command gets a probe timeout, even if its type
            // carries the attribute.
            if (!this.AdjustCommandsPrewriteProbeTimeout)
                return null;

            // The attribute is looked up on the generic type argument T, not on the runtime type
            // of the command object, so callers must pass the exact command class as T.
            var attributeTimeout = typeof(T)
                .GetCustomAttribute<AddTimeoutAttribute>()
                ?.Timeout;
            return attributeTimeout is not null
                ? (ushort)attributeTimeout
                : null;
        }
    }
}
