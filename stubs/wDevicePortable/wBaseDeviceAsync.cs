// Stand-in for the maker's device library wDevicePortable: the engine behind a wired device (TCP, USB, serial).
using wDevicePortable.Driver.FirmwareUpdate;
using wDevicePortable.Driver.Identify;
using wDevicePortable.PortDriver;
using ModbusStatus = wDevicePortable.PortDriver.RoModbusProtocoll.Status;

namespace wDevicePortable.Driver
{
    /// <summary>
    /// Talks to one device through a port driver of type PortType (created with (handle, PortAddress) on first use,
    /// opened when not open); one request message and one answer message per Read/Write (RoModbusProtocoll.cs).
    /// </summary>
    public class wBaseDeviceAsync
    {
        private static int _lastHandle;
        private PortBaseAsync _port;
        private IdentifyData _identify;
        private int _transaction;

        public Type PortType { get; }
        public string PortAddress { get; }
        /// <summary>Milliseconds allowed for opening the port and for each part of an answer.</summary>
        public int Timeout { get; set; } = 3000;
        /// <summary>Frames sent (writes) or received (reads) of the running command: Count of Max.</summary>
        public event EventHandler<ProgressEventArgs> ProgressEvent;

        public wBaseDeviceAsync(Type portType, string portAddress)
        {
            PortType = portType;
            PortAddress = portAddress;
        }

        /// <summary>Sets the device identity CreateSpecific builds its objects for.</summary>
        public void SetIdentify(IdentifyData identify) => _identify = identify;

        public T CreateSpecific<T>() where T : class => DeviceModels.Create<T>(_identify);

        /// <summary>Reads the object's data class from the device and fills the instance in place.</summary>
        public Task<ModbusStatus> ReadAsync<T>(T instance, CancellationToken cancellationToken) => ExchangeAsync(ModbusFunc.READ, instance, cancellationToken);

        public Task<ModbusStatus> WriteAsync<T>(T instance, CancellationToken cancellationToken) => ExchangeAsync(ModbusFunc.WRITE, instance, cancellationToken);

        private async Task<ModbusStatus> ExchangeAsync(ModbusFunc func, object instance, CancellationToken ct)
        {
            try
            {
                _port ??= (PortBaseAsync)Activator.CreateInstance(PortType, Interlocked.Increment(ref _lastHandle), PortAddress);
                if (!_port.IsOpen && await _port.OpenAsync(Timeout, ct) != Port.OpenResult.OK)
                    return ModbusStatus.ConnectionFailed;

                var frames = RoModbusProtocoll.EncodeMessage((ushort)++_transaction, (byte)func, ModbusStatus.Ok, DevicePayload.Request(instance));
                for (var i = 0; i < frames.Count; i++)
                {
                    if (await _port.WriteAsync(frames[i], ct) != frames[i].Length) return await FailAsync(ModbusStatus.ConnectionFailed);
                    if (func == ModbusFunc.WRITE) Progress(instance, i + 1, frames.Count);
                }

                var answer = await RoModbusProtocoll.ReadMessageAsync(n => _port.ReadAsync(n, Timeout, ct), (done, max) => { if (func == ModbusFunc.READ) Progress(instance, done, max); });
                if (answer.Status is ModbusStatus.TimeOut or ModbusStatus.CheckSumErr) return await FailAsync(answer.Status);
                if (answer.Status == ModbusStatus.Ok && func == ModbusFunc.READ) DevicePayload.Populate(instance, answer.Payload);
                return answer.Status;
            }
            catch (OperationCanceledException) { throw; }
            catch (Exception) { return await FailAsync(ModbusStatus.ConnectionFailed); }
        }

        /// <summary>Closes the port after a failed exchange, so no late answer is taken for the next one.</summary>
        private async Task<ModbusStatus> FailAsync(ModbusStatus status)
        {
            try { if (_port != null) await _port.CloseAsync(CancellationToken.None, true); } catch (Exception) { }
            return status;
        }

        private void Progress(object instance, int count, int max)
        {
            var e = new ProgressEventArgs { Count = count, Max = max };
            ProgressEvent?.Invoke(this, e);
            (instance as FirmwareUpdateData)?.OnProgress(e);
        }
    }
}
