// Stand-in for the maker's device library wDevicePortable: the radio (RF) side — Amber USB dongle modules,
// the radio link controller and the paired radio devices. The radio protocol over the dongle is not written
// yet: a device without a running link answers every command with NoCarrier, and a link runs only while its
// dongle's port is open (never on a machine without one).
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Identify;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.PortDriver;

namespace wDevicePortable.Wireless.PortDriver
{
    /// <summary>An Amber RF USB dongle, reached through a port driver of portType at address.</summary>
    public abstract class AmbBaseAsync
    {
        private static int _lastHandle = 1000;
        private readonly Type _portType;
        private readonly string _address;
        private PortBaseAsync _port;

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
            if (_port != null) await _port.CloseAsync(CancellationToken.None, true);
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

        public void BeginReadObject<T>(T instance, Action<CommandStatus, T> callback) => Send(instance, callback);
        public void BeginWriteObject<T>(T instance, Action<CommandStatus, T> callback) => Send(instance, callback);

        /// <summary>Without a running radio link there is no carrier; the callback comes at once.</summary>
        private void Send<T>(T instance, Action<CommandStatus, T> callback) => Task.Run(() => callback(CommandStatus.NoCarrier, instance));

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

        private readonly AmbBaseAsync _module;
        private readonly Dictionary<FirmwareID, byte[]> _firmwares = new();
        private byte _serviceChannel, _netAddress, _config;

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

        /// <summary>Opens the module; the link runs only if it opened.</summary>
        public async Task Start() => Running = await _module.OpenAsync();

        public async Task Stop()
        {
            Running = false;
            await _module.CloseAsync();
        }

        /// <summary>Restarts the link with another configuration (config 1 = firmware transfer, 123 = normal).</summary>
        public async Task RestartWithOtherConfig(byte netAddress, byte serviceChannel, byte config, CancellationToken ct = default)
        {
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
    }
}
