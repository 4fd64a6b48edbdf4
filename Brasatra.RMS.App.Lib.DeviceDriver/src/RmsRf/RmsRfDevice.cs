/*
 * Wraps a radio-linked device driver object behind the app's device interface and turns the
 * driver's callback-based read and write commands into awaitable calls that each return one
 * status. Except for live measurements, every command passes through one shared semaphore, so only
 * one is in flight at a time, and each is bounded by the Timeout property. Higher-level operations
 * create a model-specific data object from the driver, fill it and hand it to Read or Write; these
 * operations are identify, status, properties, log download, calibration steps, reset and unpair.
 * ReadIdentify or RestoreIdentify puts identify data into the driver before InitProperties
 * rebuilds Properties, so the property objects match the identified model. Firmware update also
 * needs a controller supplied through SetRfController.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Brasatra.RMS.App.Lib.DeviceDriver.Rms;
using Brasatra.RMS.Utilities.Extensions;
using wDevicePortable.Driver;
using wDevicePortable.Driver.AcquireUser;
using wDevicePortable.Driver.AdjustInfo;
using wDevicePortable.Driver.AdjustUser;
using wDevicePortable.Driver.DeleteAcquiredUser;
using wDevicePortable.Driver.Device;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Factory;
using wDevicePortable.Driver.FirmwareUpdate;
using wDevicePortable.Driver.Identify;
using wDevicePortable.Driver.Log;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.Driver.Overview;
using wDevicePortable.Driver.Properties;
using wDevicePortable.Driver.ResetAdjustUser;
using wDevicePortable.Driver.RfUnpair;
using wDevicePortable.Driver.Status;
using wDevicePortable.Driver.Test;
using static wDevicePortable.PortDriver.RoModbusProtocoll;
using wDevicePortable.Wireless.Driver;

namespace Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;

/// <summary>
/// Capability flags are virtual and, apart from HasMeasurement, default to false; subclasses can
/// override them together with InitProperties.
/// </summary>
public class RmsRfDevice : IRmsDevice
{
    /// <summary>
    /// Stays null until SetRfController is called, and UpdateFirmware returns
    /// ErrorDeviceNotConfigured while it is null.
    /// </summary>
    private wRfDeviceControllerAsync _rfController;
    /// <summary>
    /// Has a single permit, so a second Read or Write waits until the first command's callback
    /// arrives or its Timeout expires.
    /// </summary>
    private readonly SemaphoreSlim _communicationLock = new(1, 1);

    /// <summary>
    /// Milliseconds allowed per command; UpdateFirmware sets it to 15000 for the duration of the
    /// update and puts the old value back afterwards.
    /// </summary>
    public int Timeout { get; set; } = 20000;
    /// <summary>
    /// InitProperties clears and refills this list; ReadProperties and WriteProperties walk it in
    /// order.
    /// </summary>
    public IList<object> Properties { get; } = new List<object>();

    /// <summary>
    /// A driver without identify data is given an empty IdentifyData, so UpdateFirmware can read
    /// BaseDevice.Identify.FirmwareId before any identify has been read.
    /// </summary>
    internal RmsRfDevice(wRfDevice wRfDevice)
    {
        BaseDevice = wRfDevice;
        if (BaseDevice.Identify == null)
        {
            BaseDevice.SetIdentify(new IdentifyData());
        }
    }


    public Type PortType => typeof(wRfDevice);
    /// <summary>
    /// Formats the driver address as a string through interpolation.
    /// </summary>
    public string PortAddress => $"{BaseDevice.Address}";

    public RmsDeviceIdentify Identify { get; private set; }
    RmsDeviceStatus IRmsDevice.Status => DeviceStatus; // explicit, so that Status below names the result enum
    public RmsDeviceStatus DeviceStatus { get; private set; }
    /// <summary>
    /// Set to true by RestoreIdentify and to false by a successful ReadIdentify; a failed
    /// ReadIdentify leaves it unchanged.
    /// </summary>
    public bool IdentifyRestored { get; private set; }
    public virtual bool HasMeasurement => true;

    public virtual bool HasAdjust => false;
    public virtual bool HasLogging => false;
    public virtual bool HasAuditTrail => false;
    public virtual bool HasRmsPairing => false;
    public virtual bool IsNetworkDevice => false;
    public virtual bool HasSwitchValueAction => false;
    public virtual bool HasResetCommand => false;
    protected wRfDevice BaseDevice { get; private set; }

    public T CreateSpecific<T>() where T : class => BaseDevice.CreateSpecific<T>();

    /// <summary>
    /// Passing the same instance does nothing. A new driver is given the cached Identify through
    /// RestoreIdentify, so it knows the identify data and serial without a device round trip. When
    /// Identify is null, because it was never read or the last ReadIdentify failed, the new driver
    /// is used as given.
    /// </summary>
    public void SetDriver(wRfDevice wRfDevice)
    {
        if (wRfDevice == BaseDevice) return;
        BaseDevice = wRfDevice;

        if (Identify != null)
        {
            RestoreIdentify(Identify);
        }
    }

    /// <summary>
    /// Replaces the controller without taking the communication lock.
    /// </summary>
    public void SetRfController(wRfDeviceControllerAsync rf)
    {
        _rfController = rf;
    }


    /// <summary>
    /// Live measurements are not requested from the device. This branch waits for the next
    /// MeasurementUpdated event the driver raises, so it skips the communication lock and only
    /// fails with Timeout when no update arrives within Timeout milliseconds, or ends when the
    /// caller cancels.
    /// </summary>
    public async Task<(Status Status, T Data)> Read<T>(T instance, CancellationToken cancellationToken = default,
        Action<decimal> progressPercentCallback = null) where T : class
    {
        if (instance is MeasurementData measureData)
        {
            // TrySetResult lets later events that arrive before unsubscription pass without
            // throwing.
            var tcsMeasure = new TaskCompletionSource();
            // A named local function is used so that the same delegate can be removed in the
            // finally block.
            void OnMeasurementUpdated(object sender, EventArgs data)
            {
                tcsMeasure.TrySetResult();
            }

            BaseDevice.MeasurementUpdated += OnMeasurementUpdated;
            try
            {
                // Cancellation throws out of this method rather than returning a status; the
                // finally block still unsubscribes.
                await tcsMeasure.Task.WaitAsync(TimeSpan.FromMilliseconds(Timeout), cancellationToken);
                // Only Serial and Values are copied into the caller's object, and that same object
                // is returned.
                CopyMeasureProperties(BaseDevice.Measure, measureData);
                return (Status.Ok, instance);
            }
            catch (TimeoutException)
            {
                return (Status.Timeout, instance);
            }
            finally
            {
                BaseDevice.MeasurementUpdated -= OnMeasurementUpdated;
            }
        }

        // Waiting is done before the try block, so a cancellation here throws without calling
        // Release on a permit that was never taken.
        await _communicationLock.WaitAsync(cancellationToken);
        try
        {
            var tcs = new TaskCompletionSource<(wRfDevice.CommandStatus status, T result)>();
            BaseDevice.BeginReadObject(instance, (status, result) => { tcs.SetResult((status, result)); });
            try
            {
                // No cancellation token is used here, so once the command is sent the wait ends
                // only on the driver callback or on Timeout.
                var resultFetch = await tcs.Task.WaitAsync(TimeSpan.FromMilliseconds(Timeout));
                // Returns the object the driver hands to the callback, while the timeout path
                // returns the caller's instance.
                return (ConvertStatus(resultFetch.status), resultFetch.result);
            }
            catch (TimeoutException)
            {
                return (Status.Timeout, instance);
            }
        }
        finally
        {
            _communicationLock.Release();
        }
    }

    /// <summary>
    /// The identify data goes into the driver before InitProperties, so the property objects are
    /// created for that model. The int serial is cast back to uint, mirroring the int cast in
    /// ReadIdentify. DeviceStatus is not changed here.
    /// </summary>
    public void RestoreIdentify(RmsDeviceIdentify identify)
    {
        BaseDevice.SetIdentify(identify.Identify);
        BaseDevice.SetSerial((uint)identify.Serial);
        Identify = identify;
        InitProperties();
        IdentifyRestored = true;
    }


    public async Task<Status> ReadIdentify(CancellationToken cancellationToken = default)
    {
        // Cleared first so that a failure at any later step leaves Identify null, and SetDriver
        // then skips restoring it.
        Identify = null;


        var (status, identify) = await Read(new IdentifyData {}, cancellationToken);
        if (status != Status.Ok)
        {
            return status;
        }

        // The driver learns the model here, so that the StatusData and FactoryData objects created
        // next are the model-specific variants.
        this.BaseDevice.SetIdentify(identify);
        InitProperties();
        var (status2, statusData) =
            await Read(BaseDevice.CreateSpecific<StatusData>(), cancellationToken);
        if (status2 != Status.Ok)
        {
            return status2;
        }

        var (status3, factoryData) =
            await Read(BaseDevice.CreateSpecific<FactoryData>(), cancellationToken);
        if (status3 != Status.Ok)
        {
            return status3;
        }

        // DeviceType takes the flags value when the factory data implements the flags interface
        // and the value is not null; otherwise it uses the plain DeviceType.
        Identify = new RmsDeviceIdentify()
        {
            Identify = identify,
            Serial = (int)factoryData.Serial,
            DeviceType = (int?)(factoryData as IFactoryData_DeviceTypeFlags)?.DeviceTypeFlags
                         ?? (int)factoryData.DeviceType,
            FirmwareVersion = (int?)statusData.FirmwareVersion,
            FirmwareVersionString = statusData.FirmwareVersionString,
            Version = (int?)factoryData.PCBVersion,
            RPC = factoryData.RPC,
        };
        // DeviceStatus is updated only after all three reads have succeeded.
        ApplyStatus(statusData);
        IdentifyRestored = false;
        return Status.Ok;
    }


    /// <summary>
    /// Each property object is read in place and the returned object is discarded. The method stops
    /// at the first non-Ok status, and an empty list gives Ok.
    /// </summary>
    public async Task<Status> ReadProperties(CancellationToken cancellationToken = default)
    {
        foreach (var property in Properties)
        {
            var (status, _) = await Read(property, cancellationToken);
            if (status != Status.Ok)
            {
                return status;
            }
        }

        return Status.Ok;
    }

    /// <summary>
    /// On failure the previous DeviceStatus is kept.
    /// </summary>
    public async Task<Status> ReadStatus(CancellationToken cancellationToken = default)
    {
        var (status, statusData) = await Read(BaseDevice.CreateSpecific<StatusData>(), cancellationToken);
        if (status == Status.Ok)
        {
            ApplyStatus(statusData);
        }

        return status;
    }


    /// <summary>
    /// Pages through the device log. Each chunk read into dataTemp starts at dataTemp.From; entries
    /// newer than those already collected are appended to data, and the next request begins one
    /// second after the last timestamp the device returned.
    /// </summary>
    public async Task<(Status Status, LogData Data)> ReadLogData(DateTime fromUtc, DateTime toUtc,
        CancellationToken cancellationToken, Action<decimal> progressPercentCallback)
    {
        // A future end is clamped to the current time rounded to the nearest second.
        if (toUtc > DateTime.UtcNow)
            toUtc = DateTime.UtcNow.RoundToNearest(TimeSpan.FromSeconds(1));

        // data accumulates the result, while dataTemp is reused as the request and response buffer
        // for each chunk.
        var data = this.BaseDevice.CreateSpecific<LogData>();
        var dataTemp = this.BaseDevice.CreateSpecific<LogData>();

        data.From = fromUtc;
        data.To = toUtc;

        dataTemp.From = fromUtc;
        dataTemp.To = toUtc;

        var done = false;
        Status status = Status.Error;
        do
        {
            var tries = 0;
            // Each chunk gets up to 10 attempts. If all of them fail, the loop ends and the last
            // failing status is returned together with the entries collected so far.
            while (tries < 10)
            {
                var (readStatus, _) = await Read(dataTemp, cancellationToken);
                status = readStatus;
                if (status == Status.Ok)
                    break;
                tries++;
            }

            if (status == Status.Ok)
            {
                if (dataTemp.Data.Count > 0)
                {
                    // Before the first entry the lower bound is fromUtc minus one second, so an
                    // entry exactly at fromUtc passes the strict comparison. For example, with
                    // fromUtc 10:00:00 the bound is 09:59:59 and the 10:00:00 entry is kept.
                    // Afterwards the bound is the last collected timestamp, which drops entries
                    // that overlap with an earlier chunk.
                    var minTs = data.Data.Count == 0 ? fromUtc.AddSeconds(-1) : data.Data[^1].Timestamp;
                    var lastFromDevice = dataTemp.Data[^1].Timestamp;

                    // Entries after toUtc are dropped as well.
                    var newEntries = dataTemp.Data.Where(ent => ent.Timestamp > minTs && ent.Timestamp <= toUtc)
                        .ToList();
                    data.Data.AddRange(newEntries);
                    done = false;
                    // Paging continues only when this chunk added something and has not yet
                    // reached toUtc. A chunk that adds nothing ends the loop instead of requesting
                    // the same range again.
                    if (newEntries.Count > 0 && newEntries[^1].Timestamp < toUtc)
                    {
                        // continue
                        dataTemp.From = lastFromDevice.AddSeconds(1);
                        if (dataTemp.From > toUtc)
                        {
                            done = true;
                        }
                    }
                    else
                    {
                        done = true;
                    }

                    CalcAndUpdateProgress(fromUtc, toUtc, data, progressPercentCallback);
                }
                else
                {
                    // An empty chunk ends the download with Ok.
                    done = true;
                }
            }
            else
            {
                done = true;
            }
        } while (!done);

        return (status, data);
    }

    /// <summary>
    /// Works like the locked branch of Read, but only the status from the driver callback is used
    /// and its result object is ignored.
    /// </summary>
    public async Task<Status> Write<T>(T data, CancellationToken cancellationToken = default) where T : class
    {
        await _communicationLock.WaitAsync(cancellationToken);
        try
        {
            var tcs = new TaskCompletionSource<(wRfDevice.CommandStatus status, T result)>();
            BaseDevice.BeginWriteObject(data, (status, result) => { tcs.SetResult((status, result)); });
            try
            {
                // No cancellation token is used after the command is sent, so only the callback or
                // Timeout ends the wait.
                var resultInfo = await tcs.Task.WaitAsync(TimeSpan.FromMilliseconds(Timeout));
                return ConvertStatus(resultInfo.status);
            }
            catch (TimeoutException)
            {
                return Status.Timeout;
            }
        }
        finally
        {
            _communicationLock.Release();
        }
    }

    /// <summary>
    /// Writes go in list order and stop at the first failure; writes that already succeeded stay on
    /// the device.
    /// </summary>
    public async Task<Status> WriteProperties(CancellationToken cancellationToken = default)
    {
        foreach (var property in Properties)
        {
            var status = await Write(property, cancellationToken);
            if (status != Status.Ok)
            {
                return status;
            }
        }

        return Status.Ok;
    }


    public async Task<Status> ResetDevice(CancellationToken cancellationToken = default)
    {
        return await Write(BaseDevice.CreateSpecific<TestDataReset>(), cancellationToken);
    }


    public async Task<Status> UnpairDevice(CancellationToken cancellationToken)
    {
        return await Write(BaseDevice.CreateSpecific<RfUnpairData>(), cancellationToken);
    }


    public async Task<Status> UpdateFirmware(Stream fwData, Action<decimal> progressPercentCallback,
        CancellationToken cancellationToken = default)
    {
        if (_rfController == null)
            return Status.ErrorDeviceNotConfigured;

        // The constructor guarantees that Identify is not null here, although it may be empty when
        // no identify has been read.
        var firmwareId = BaseDevice.Identify.FirmwareId;
        await using var fwBin = new MemoryStream();

#pragma warning disable CA1835 // Prefer the memory-based overloads of 'ReadAsync' and 'WriteAsync'
        // Copies the stream from its current position into memory. A cancellation here throws,
        // since this happens outside the try block.
        await fwData.CopyToAsync(fwBin, cancellationToken);
#pragma warning restore CA1835 // Prefer the memory-based overloads of 'ReadAsync' and 'WriteAsync'

        var binaryFwData = fwBin.ToArray();
        // The binary is registered with the controller under the firmware id. On failure the
        // method returns before any device command or restart.
        if (!_rfController.AddFirmware(firmwareId, binaryFwData))
        {
            return Status.ErrorFirmwareSetup;
        }

        // These are assigned before the handler is subscribed, so the local function never sees
        // them unset.
        TaskCompletionSource atLeastOneReceived;
        TaskCompletionSource doneReceived;

        // The first event completes atLeastOneReceived and an end-request event completes
        // doneReceived. The IsCompleted checks and TrySetResult let repeated events pass
        // harmlessly, and every event forwards its percentage.
        void FirmwareUpdateProgress(object s, wRfDeviceControllerAsync.FirmwareUpdateProgressEventArgs e)
        {
            if (!atLeastOneReceived.Task.IsCompleted)
            {
                atLeastOneReceived.TrySetResult();
            }

            if (e.IsEndRequest)
            {
                if (!doneReceived.Task.IsCompleted)
                {
                    doneReceived.TrySetResult();
                }
            }

            progressPercentCallback?.Invoke(e.ProgressPercent);
        }

        // Starts as null so the finally block can unsubscribe even when failing before
        // subscription, because removing a null handler from an event does nothing.
        EventHandler<wRfDeviceControllerAsync.FirmwareUpdateProgressEventArgs> progressHandler = null;
        var oldTimeout = Timeout;
        Timeout = 15000;
        try
        {
            try
            {
                var initUpdateData = BaseDevice.CreateSpecific<FirmwareUpdateData_Rf_Init>();
                // The init command goes through the normal locked Write with the 15 second
                // timeout. A failure is returned as is, but the finally block still restarts the
                // controller.
                var resultInit = await Write(initUpdateData, cancellationToken);
                if (resultInit != Status.Ok)
                {
                    return resultInit;
                }

                // Switches the controller to the setup that the finally block undoes, before
                // listening for progress events.
                await _rfController.RestartWithOtherConfig(254,
                    _rfController.GetAmberModule().ServiceChannel, 1, cancellationToken);

                atLeastOneReceived = new TaskCompletionSource();
                doneReceived = new TaskCompletionSource();
                progressHandler = FirmwareUpdateProgress;
                _rfController.FirmwareUpdateProgress += progressHandler;

                try
                {
                    // The first progress event must arrive within 10 seconds, after which the end
                    // request has up to 2 minutes.
                    await atLeastOneReceived.Task.WaitAsync(TimeSpan.FromSeconds(10), cancellationToken);
                }
                catch (TimeoutException)
                {
                    return Status.Timeout;
                }

                try
                {
                    await doneReceived.Task.WaitAsync(TimeSpan.FromMinutes(2), cancellationToken);
                }
                catch (TimeoutException)
                {
                    return Status.Timeout;
                }

                return Status.Ok;
            }
            catch (Exception)
            {
                // Any exception is mapped to ErrorStatedUpload, including an
                // OperationCanceledException from the waits or the restart.
                return Status.ErrorStatedUpload;
            }
        }
        finally
        {
            // The controller is restarted with the other configuration, the handler is removed and
            // the registered firmware is cleared on every exit path, a cancelled or failed restart
            // included. Without this, the controller would be left in its update setup.
            try
            {
                await _rfController.RestartWithOtherConfig(254,
                    _rfController.GetAmberModule().ServiceChannel, 123, CancellationToken.None);
            }
            finally
            {
                _rfController.FirmwareUpdateProgress -= progressHandler;
                _rfController.ClearAllFirmwares();
                // Restored in the innermost finally so the 15 second value does not persist even
                // when the restart throws.
                Timeout = oldTimeout;
            }
        }
    }

    /// <summary>
    /// Needs a supported acquire type that carries a measure value and matches measureType;
    /// otherwise it returns UnknownType without any device traffic. The index is truncated to a
    /// byte, so 300 becomes 44. The temperature is only set when the chosen type implements the
    /// temperature interface.
    /// </summary>
    public async Task<Status> Acquire(int index, MeasurePointType measureType, float value, float reference,
        float temperature, CancellationToken cancellationToken = default)
    {
        if (GetAcquireWithValueForType(measureType) is { } acquireDataUser)
        {
            acquireDataUser.Index = (byte)index;
            acquireDataUser.AcquireDate = DateTime.UtcNow;
            acquireDataUser.RefValue = reference;

            if (acquireDataUser is IAcquireDataUserWithMeasure_Base acquireDataUserWithMeasure_Base)
            {
               acquireDataUserWithMeasure_Base.MeasureValue = value;
            }

            if (acquireDataUser is IAcquireDataUserWithTemp_Base  acquireDataUserWithTemp_Base)
            {
                acquireDataUserWithTemp_Base.TempMeasureValue = temperature;
            }

            return await Write(acquireDataUser, cancellationToken);
        }
        else
        {
            return Status.UnknownType;
        }
    }

    /// <summary>
    /// Picks the first matching adjust type, stamps it with the current UTC time, sets its
    /// DeleteAcquired flag and writes it.
    /// </summary>
    public async Task<Status> Adjust(int index, MeasurePointType measureType, CancellationToken cancellationToken = default)
    {
        if (GetAdjustForType(measureType) is { } adjustDataUser)
        {
            adjustDataUser.Index = (byte)index;
            adjustDataUser.AdjustDate = DateTime.UtcNow;
            adjustDataUser.DeleteAcquired = true;
            return await Write(adjustDataUser, cancellationToken);
        }
        else
        {
            return Status.UnknownType;
        }
    }
    
    /// <summary>
    /// Delegates with the fixed delete index 255.
    /// </summary>
    public async Task<Status> DeleteAllAcquired(int index, MeasurePointType measureType, CancellationToken cancellationToken = default)
    {
        return await DeleteAcquired(index, measureType, 255, cancellationToken);
    }

    /// <summary>
    /// Both indices are truncated to bytes before the matching delete object is written.
    /// </summary>
    public async Task<Status> DeleteAcquired(int index, MeasurePointType measureType, int deleteIndex, CancellationToken cancellationToken = default)
    {
        if (GetDeletePointForType(measureType) is { } deleteAcquiredDataUser)
        {
            deleteAcquiredDataUser.Index = (byte)index;
            deleteAcquiredDataUser.DeleteIndex = (byte)deleteIndex;
            return await Write(deleteAcquiredDataUser, cancellationToken);
        }
        else
        {
            return Status.UnknownType;
        }
    }

    /// <summary>
    /// With no matching type, returns UnknownType and null. On timeout it returns the created
    /// object with only its index set.
    /// </summary>
    public async Task<(Status Status, AdjustInfoData Result)> ReadAdjustInfo(int index,
        MeasurePointType measureType, CancellationToken cancellationToken = default)
    {
        if (GetAdjustInfoDataForType(measureType) is { } adjustInfoData)
        {
            adjustInfoData.Index = (byte)index;
            return await Read(adjustInfoData, cancellationToken);
        }
        else
        {
            return (Status.UnknownType, null);
        }
    }

    public async Task<Status> ResetAdjust(int index, MeasurePointType measureType,
        CancellationToken cancellationToken = default)
    {
        if (GetResetAdjustForType(measureType) is { } resetAdjustDataUser)
        {
            resetAdjustDataUser.Index = (byte)index;
            resetAdjustDataUser.ResetDate = DateTime.UtcNow;
            return await Write(resetAdjustDataUser, cancellationToken);
        }
        else
        {
            return Status.UnknownType;
        }
    }

    /// <summary>
    /// The base device exposes a single PropertiesData object. It is called after the driver has
    /// identify data, so CreateSpecific yields the model's variant.
    /// </summary>
    protected virtual void InitProperties()
    {
        Properties.Clear();
        Properties.Add(BaseDevice.CreateSpecific<PropertiesData>());
    }

    /// <summary>
    /// Needs at least two entries. Progress is the span covered since the first collected entry
    /// divided by the span from that entry to toUtc. For example, first 10:00, last 10:30 and toUtc
    /// 11:00 give 1800 / 3600 * 100 = 50. Math.Max keeps the divisor at 1 or more, and values below
    /// 100 are capped at 99, so 100 is reported only once the last entry is at toUtc.
    /// </summary>
    private static void CalcAndUpdateProgress(DateTime fromUtc, DateTime toUtc, LogData completeData,
        Action<decimal> downloadProgress)
    {
        if (completeData.Data.Count >= 2)
        {
            var firstEntry = completeData.Data[0];
            var lastEntry = completeData.Data[^1];
            var total = (toUtc - firstEntry.Timestamp).TotalSeconds;
            var current = (lastEntry.Timestamp - firstEntry.Timestamp).TotalSeconds;
            var progress = Math.Max(current, 1) / Math.Max(total, 1) * 100;
            if (progress < 100)
            {
                progress = Math.Min(progress, 99);
            }

            var progressValue = Convert.ToInt32(progress);
            downloadProgress.Invoke(progressValue);
        }
    }

    /// <summary>
    /// Optional fields stay null when the status object lacks the matching interface. The time
    /// deviation is device time minus now, so a device showing 12:00:05 at 12:00:00 gives plus 5
    /// seconds.
    /// </summary>
    private void ApplyStatus(StatusData statusData)
    {
        DeviceStatus = new RmsDeviceStatus()
        {
            ConnectedWifiSsid = (statusData as IStatusData_ConnectedWifi)?.ConnectedWifiSsid,
            RmsOnline = (statusData as IStatusData_OnlineMode)?.OnlineMode,
            WriteProtected = statusData.WriteProtected,
            DeviceTimeDeviation = statusData is IStatusData_DeviceTime { DeviceTime: { } deviceTime }
                ? deviceTime - DateTime.UtcNow
                : null,
            AlarmLimitDisplayInput1Warning =
                (statusData as IStatusData_AlarmLimitDisplayInput1)?.AlarmLimitDisplayInput1Warning,
            AlarmLimitDisplayInput1Alarm =
                (statusData as IStatusData_AlarmLimitDisplayInput1)?.AlarmLimitDisplayInput1Alarm,
            AlarmLimitDisplayInput2Warning =
                (statusData as IStatusData_AlarmLimitDisplayInput2)?.AlarmLimitDisplayInput2Warning,
            AlarmLimitDisplayInput2Alarm =
                (statusData as IStatusData_AlarmLimitDisplayInput2)?.AlarmLimitDisplayInput2Alarm,
        };
    }

    /// <summary>
    /// Scans the driver's supported types in their given order and creates each candidate with its
    /// parameterless constructor to read its ValueType. The first match is returned as a fresh
    /// instance; otherwise it returns null.
    /// </summary>
    private AdjustInfoData GetAdjustInfoDataForType(MeasurePointType type)
    {
        foreach (var item in BaseDevice.GetSupportedTypes().Where(t =>
                     typeof(AdjustInfoData).IsAssignableFrom(t)).ToList())
        {
            if (Activator.CreateInstance(item) is AdjustInfoData { ValueType: var valueType } adjustInfoData &&
                valueType == type)
            {
                return adjustInfoData;
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same search but keeps only acquire types without the measure interface.
    /// </summary>
    private AcquireDataUser GetAcquireDirectForType(MeasurePointType type)
    {
        foreach (var item in BaseDevice.GetSupportedTypes().Where(t =>
                     typeof(AcquireDataUser).IsAssignableFrom(t)
                     && !typeof(IAcquireDataUserWithMeasure_Base).IsAssignableFrom(t)).ToList())
        {
            if (Activator.CreateInstance(item) is AcquireDataUser { ValueType: var valueType } acquireDataUser &&
                valueType == type)
            {
                return acquireDataUser;
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same search but keeps only acquire types with the measure interface; Acquire relies
    /// on it.
    /// </summary>
    private AcquireDataUser GetAcquireWithValueForType(MeasurePointType type)
    {
        foreach (var item in BaseDevice.GetSupportedTypes().Where(t =>
                     typeof(AcquireDataUser).IsAssignableFrom(t)
                     && typeof(IAcquireDataUserWithMeasure_Base).IsAssignableFrom(t)).ToList())
        {
            if (Activator.CreateInstance(item) is AcquireDataUser { ValueType: var valueType } acquireDataUser &&
                valueType == type)
            {
                return acquireDataUser;
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same search over adjust types.
    /// </summary>
    private AdjustDataUser GetAdjustForType(MeasurePointType type)
    {
        foreach (var item in BaseDevice.GetSupportedTypes().Where(t => typeof(AdjustDataUser).IsAssignableFrom(t))
                     .ToList())
        {
            if (Activator.CreateInstance(item) is AdjustDataUser { ValueType: var valueType } adjustDataUser &&
                valueType == type)
            {
                return adjustDataUser;
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same search over reset-adjust types.
    /// </summary>
    private ResetAdjustDataUser GetResetAdjustForType(MeasurePointType type)
    {
        foreach (var item in BaseDevice.GetSupportedTypes().Where(t =>
                     typeof(ResetAdjustDataUser).IsAssignableFrom(t)).ToList())
        {
            if (Activator.CreateInstance(item) is ResetAdjustDataUser { ValueType: var valueType } resetAdjustDataUser &&
                valueType == type)
            {
                return resetAdjustDataUser;
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same search over delete-acquired types.
    /// </summary>
    private DeleteAcquiredDataUser GetDeletePointForType(MeasurePointType type)
    {
        foreach (var item in BaseDevice.GetSupportedTypes().Where(t =>
                     typeof(DeleteAcquiredDataUser).IsAssignableFrom(t)).ToList())
        {
            if (Activator.CreateInstance(item) is DeleteAcquiredDataUser { ValueType: var valueType } deleteAcquiredDataUser &&
                valueType == type)
            {
                return deleteAcquiredDataUser;
            }
        }

        return null;
    }

    /// <summary>
    /// Several transport failures collapse into Timeout, a format error becomes UnknownType, and
    /// any unlisted value becomes Error.
    /// </summary>
    private static Status ConvertStatus(wRfDevice.CommandStatus status )
    {
        return status switch
        {
            wRfDevice.CommandStatus.Timeout => Status.Timeout,
            wRfDevice.CommandStatus.StreamingInactive => Status.Timeout,
            wRfDevice.CommandStatus.PortInUse => Status.Timeout,
            wRfDevice.CommandStatus.Ok => Status.Ok,
            wRfDevice.CommandStatus.FormatError => Status.UnknownType,
            wRfDevice.CommandStatus.NoCarrier => Status.Timeout,
            wRfDevice.CommandStatus.Error => Status.Error,
            _ => Status.Error
        };
    }

    /// <summary>
    /// Other members of the target keep their previous values.
    /// </summary>
    private static void CopyMeasureProperties(MeasurementData source, MeasurementData target)
    {
        target.Serial = source.Serial;
        target.Values = source.Values;
    }
}
