// Stand-in for the maker's device library wDevicePortable: the radio (RF) side — Amber USB dongle modules,
// the radio link controller and the paired radio devices. The link runs only while its dongle's port is open.
//
// Dongle protocol of this stand-in (stubs/DeviceSimulator answers it): RoModbus frames as in RoModbusProtocoll.cs, the
// payload one AmbMessage as JSON (DevicePayload.Options); the module asks, the dongle answers:
//   START 0x70 {Address: net address, Channel, Config: 1 = firmware transfer, 123 = normal} -> Ok
//   POLL  0x71 {Address: radio address offered to a device asking to pair, 0 = none} -> AmbMessage[] of what happened since:
//         Paired {Serial, Address}; Measure {Serial, Address, Data: MeasurementData}; FirmwareRequest {Address, FirmwareId,
//         Offset} from a device in its bootloader (config 1 only; Offset = image length is its end request)
//   SEND  0x72 {Serial, Function: READ/WRITE, Data: DevicePayload request} -> the device's answer as over TCP, or
//         ConnectionFailed when no paired device of that serial is in reach
//   FIRMWARE 0x73 {Address, FirmwareId, Offset, Total, Data: block} -> Ok
using System.Text.Json;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Identify;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.PortDriver;

namespace wDevicePortable.Wireless.PortDriver
{
    /// <summary>Functions of the dongle protocol (top of this file).</summary>
    public enum AmbFunc : byte { START = 0x70, POLL = 0x71, SEND = 0x72, FIRMWARE = 0x73 }

    /// <summary>Payload of every dongle request, and the events a POLL answers (Kind: Paired, Measure, FirmwareRequest).</summary>
    public sealed class AmbMessage
    {
        public string Kind { get; set; }
        public uint Serial { get; set; }
        public byte Address { get; set; }
        public byte Channel { get; set; }
        public byte Config { get; set; }
        public byte Function { get; set; }
        public FirmwareID FirmwareId { get; set; }
        public int Offset { get; set; }
        public int Total { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>An Amber RF USB dongle, reached through a port driver of portType at address.</summary>
    public abstract class AmbBaseAsync
    {
        private static int _lastHandle = 1000;
        private readonly Type _portType;
        private readonly string _address;
        private readonly SemaphoreSlim _lock = new(1, 1);
        private PortBaseAsync _port;
        private int _transaction;

        protected AmbBaseAsync(Type portType, string address)
        {
            _portType = portType;
            _address = address;
        }

        /// <summary>Radio channel used for pairing and firmware transfer.</summary>
        public abstract byte ServiceChannel { get; }

        internal bool IsOpen => _port?.IsOpen ?? false;

        internal async Task<bool> OpenAsync()
        {
            try
            {
                _port ??= (PortBaseAsync)Activator.CreateInstance(_portType, Interlocked.Increment(ref _lastHandle), _address);
                return await _port.OpenAsync(1000, CancellationToken.None) == Port.OpenResult.OK;
            }
            catch (Exception) { return false; }
        }

        internal async Task CloseAsync()
        {
            await _lock.WaitAsync();
            try { if (_port != null) await _port.CloseAsync(CancellationToken.None, true); }
            finally { _lock.Release(); }
        }

        /// <summary>One request and its answer; ConnectionFailed when the port is closed or fails, TimeOut after 3 s.</summary>
        internal async Task<RoModbusProtocoll.Message> ExchangeAsync(AmbFunc func, AmbMessage request)
        {
            await _lock.WaitAsync();
            try
            {
                if (IsOpen)
                {
                    var payload = JsonSerializer.SerializeToUtf8Bytes(request, DevicePayload.Options);
                    var frames = RoModbusProtocoll.EncodeMessage((ushort)++_transaction, (byte)func, RoModbusProtocoll.Status.Ok, payload);
                    var sent = 0;
                    foreach (var frame in frames) sent += await _port.WriteAsync(frame, CancellationToken.None) == frame.Length ? 1 : 0;
                    if (sent == frames.Count) return await RoModbusProtocoll.ReadMessageAsync(n => _port.ReadAsync(n, 3000, CancellationToken.None));
                }
            }
            catch (Exception) { }
            finally { _lock.Release(); }
            return new(0, (byte)func, RoModbusProtocoll.Status.ConnectionFailed, []);
        }
    }

    /// <summary>AMB8626 module (AMB8665 dongle).</summary>
    public class Amb8626Async : AmbBaseAsync
    {
        public Amb8626Async(Type portType, string address) : base(portType, address) { }
        public override byte ServiceChannel => 106;
    }

    /// <summary>AMB9625 module (AMB9665 dongle).</summary>
    public class Amb9625Async : AmbBaseAsync
    {
        public Amb9625Async(Type portType, string address) : base(portType, address) { }
        public override byte ServiceChannel => 16;
    }
}

namespace wDevicePortable.Wireless.Driver
{
    using wDevicePortable.Wireless.PortDriver;

    /// <summary>One paired radio device.</summary>
    public class wRfDevice
    {
        public enum CommandStatus { Ok, Error, Timeout, FormatError, NoCarrier, PortInUse, StreamingInactive }

        internal wRfDeviceControllerAsync Controller { get; set; }

        public wRfDevice(uint serial) => Serial = serial;

        public uint Serial { get; private set; }
        /// <summary>Radio address given at pairing (0 = none yet).</summary>
        public byte Address { get; internal set; }
        /// <summary>Null until SetIdentify.</summary>
        public IdentifyData Identify { get; private set; }
        /// <summary>The last measurement the device pushed.</summary>
        public MeasurementData Measure { get; private set; }
        public event EventHandler MeasurementUpdated;

        public void SetSerial(uint serial) => Serial = serial;
        public void SetIdentify(IdentifyData identify) => Identify = identify;
        public IEnumerable<Type> GetSupportedTypes() => DeviceModels.SupportedTypes(Identify);
        public T CreateSpecific<T>() where T : class => DeviceModels.Create<T>(Identify);

        /// <summary>Reads the object's data class from the device over the link and fills the instance in place.</summary>
        public void BeginReadObject<T>(T instance, Action<CommandStatus, T> callback) => Send(ModbusFunc.READ, instance, callback);
        public void BeginWriteObject<T>(T instance, Action<CommandStatus, T> callback) => Send(ModbusFunc.WRITE, instance, callback);

        /// <summary>The callback comes on a pool thread; without a running link there is no carrier.</summary>
        private void Send<T>(ModbusFunc func, T instance, Action<CommandStatus, T> callback) => Task.Run(async () =>
        {
            if (Controller is not { Running: true }) { callback(CommandStatus.NoCarrier, instance); return; }
            var answer = await Controller.GetAmberModule().ExchangeAsync(AmbFunc.SEND, new AmbMessage { Serial = Serial, Function = (byte)func, Data = DevicePayload.Request(instance) });
            if (answer.Status == RoModbusProtocoll.Status.Ok && func == ModbusFunc.READ) DevicePayload.Populate(instance, answer.Payload);
            callback(answer.Status switch
            {
                RoModbusProtocoll.Status.Ok => CommandStatus.Ok,
                RoModbusProtocoll.Status.UnknownType => CommandStatus.FormatError,
                RoModbusProtocoll.Status.TimeOut => CommandStatus.Timeout,
                RoModbusProtocoll.Status.ConnectionFailed => CommandStatus.NoCarrier,
                _ => CommandStatus.Error,
            }, instance);
        });

        internal void OnMeasurement(MeasurementData measure)
        {
            Measure = measure;
            MeasurementUpdated?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>The radio link over one Amber module: pairing, the paired devices and firmware for transfer.</summary>
    public class wRfDeviceControllerAsync
    {
        public class FirmwareUpdateProgressEventArgs : EventArgs
        {
            public byte SourceAddress { get; set; }
            public FirmwareID FirmwareId { get; set; }
            public decimal ProgressPercent { get; set; }
            public bool IsEndRequest { get; set; }
        }

        private const int FirmwareBlock = 1024;
        private readonly AmbBaseAsync _module;
        private readonly Dictionary<FirmwareID, byte[]> _firmwares = new();
        private byte _serviceChannel, _netAddress, _config;
        private CancellationTokenSource _poll;

        public wRfDeviceControllerAsync(AmbBaseAsync module, byte serviceChannel, byte netAddress, byte config)
        {
            _module = module;
            (_serviceChannel, _netAddress, _config) = (serviceChannel, netAddress, config);
        }

        public bool Running { get; private set; }
        public Dictionary<uint, wRfDevice> PairedDevices { get; } = new();
        public bool IsResponsingInitRequests { get; set; }
        public byte ResponseInitAddress { get; set; }
        /// <summary>Seconds between pairing answers.</summary>
        public int ResponseInitInterval { get; set; }

        public event EventHandler<uint> DevicePaired;
        public event EventHandler<uint> DeviceUnPaired;
        public event EventHandler<FirmwareUpdateProgressEventArgs> FirmwareUpdateProgress;

        public AmbBaseAsync GetAmberModule() => _module;

        /// <summary>Opens the module and configures the dongle; the link runs (and polls the dongle) only if both worked.</summary>
        public async Task Start()
        {
            Running = await _module.OpenAsync()
                && (await _module.ExchangeAsync(AmbFunc.START, new AmbMessage { Address = _netAddress, Channel = _serviceChannel, Config = _config })).Status == RoModbusProtocoll.Status.Ok;
            if (Running) _ = PollAsync((_poll = new()).Token);
        }

        /// <summary>Ends the polling without waiting for it, so a handler of a link event may stop the link.</summary>
        public async Task Stop()
        {
            Running = false;
            _poll?.Cancel();
            await _module.CloseAsync();
        }

        /// <summary>Restarts the link with another configuration (config 1 = firmware transfer, 123 = normal); a cancelled token leaves it as it is.</summary>
        public async Task RestartWithOtherConfig(byte netAddress, byte serviceChannel, byte config, CancellationToken ct = default)
        {
            ct.ThrowIfCancellationRequested();
            await Stop();
            (_serviceChannel, _netAddress, _config) = (serviceChannel, netAddress, config);
            await Start();
        }

        public void AddSerialAsPairedDevice(uint serial) => PairedDevices[serial] = new wRfDevice(serial) { Controller = this };

        public void RemoveSerialFromPairedDevices(uint serial)
        {
            if (PairedDevices.Remove(serial)) DeviceUnPaired?.Invoke(this, serial);
        }

        /// <summary>Keeps a firmware image to hand out to devices with that firmware id; false for an empty image.</summary>
        public bool AddFirmware(FirmwareID id, byte[] data)
        {
            if (data is not { Length: > 0 }) return false;
            _firmwares[id] = data;
            return true;
        }

        public void ClearAllFirmwares() => _firmwares.Clear();

        /// <summary>Asks the dongle for news every 200 ms and acts on it; events are raised on this loop, outside the port lock.</summary>
        private async Task PollAsync(CancellationToken stop)
        {
            while (!stop.IsCancellationRequested)
            {
                var answer = await _module.ExchangeAsync(AmbFunc.POLL, new AmbMessage { Address = IsResponsingInitRequests ? ResponseInitAddress : (byte)0 });
                if (answer.Status == RoModbusProtocoll.Status.Ok)
                    foreach (var e in JsonSerializer.Deserialize<AmbMessage[]>(answer.Payload, DevicePayload.Options))
                        if (!stop.IsCancellationRequested) await OnEventAsync(e);
                try { await Task.Delay(200, stop); } catch (OperationCanceledException) { }
            }
        }

        private async Task OnEventAsync(AmbMessage e)
        {
            switch (e.Kind)
            {
                case "Paired":
                    if (!PairedDevices.TryGetValue(e.Serial, out var paired)) PairedDevices[e.Serial] = paired = new wRfDevice(e.Serial) { Controller = this };
                    paired.Address = e.Address;
                    DevicePaired?.Invoke(this, e.Serial);
                    break;
                case "Measure" when PairedDevices.TryGetValue(e.Serial, out var device):
                    device.Address = e.Address;
                    device.OnMeasurement(JsonSerializer.Deserialize<MeasurementData>(e.Data, DevicePayload.Options));
                    break;
                case "FirmwareRequest" when _firmwares.TryGetValue(e.FirmwareId, out var image):
                    // A request past the image is the device's end request; any other gets the block at its offset.
                    var block = image.Skip(e.Offset).Take(FirmwareBlock).ToArray();
                    if (block.Length > 0 && (await _module.ExchangeAsync(AmbFunc.FIRMWARE, new AmbMessage { Address = e.Address, FirmwareId = e.FirmwareId, Offset = e.Offset, Total = image.Length, Data = block })).Status != RoModbusProtocoll.Status.Ok)
                        break;
                    FirmwareUpdateProgress?.Invoke(this, new FirmwareUpdateProgressEventArgs
                    {
                        SourceAddress = e.Address, FirmwareId = e.FirmwareId, ProgressPercent = (e.Offset + block.Length) * 100m / image.Length, IsEndRequest = block.Length == 0,
                    });
                    break;
            }
        }
    }
}
