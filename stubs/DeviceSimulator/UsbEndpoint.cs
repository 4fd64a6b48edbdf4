// Stands in for the devices on this machine's USB (see Simulator.cs): loggers behind an FTDI adapter, answering RoModbus
// frames as over TCP, and the Amber RF dongle with the radio devices in its reach (dongle protocol: top of
// stubs/wDevicePortable/Wireless.cs). stubs/ftd2xx, the D2XX stand-in, reaches this endpoint over loopback TCP:
// "LIST\n" -> one line "locid serial description" per device; "OPEN L <locid>\n" / "OPEN S <serial>\n" -> "OK\n", then the
// device's bytes. Radio devices: an unpaired one pairs when the dongle offers a free address (its key is taken as pressed),
// a paired one pushes a measurement every LogInterval seconds, one in its bootloader asks for its firmware in config 1.
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.FirmwareUpdate;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.Driver.RfUnpair;
using wDevicePortable.PortDriver;
using wDevicePortable.Wireless.PortDriver;
using Status = wDevicePortable.PortDriver.RoModbusProtocoll.Status;

namespace DeviceSimulator;

public sealed class UsbEndpoint
{
    private sealed class Radio(SimulatedDevice device)
    {
        public SimulatedDevice Device { get; } = device;
        public byte Address { get; set; }
        public bool Bootloader { get; set; } = device.Config.Bootloader;
        public MemoryStream Image { get; } = new();
        public DateTime NextMeasure { get; set; }
    }

    private readonly TcpListener _listener;
    private readonly CancellationToken _stop;
    private readonly List<(uint Location, string Serial, string Description, SimulatedDevice Device)> _ports = [];
    private readonly List<Radio> _radios;
    private readonly List<AmbMessage> _events = [];
    private byte _config = 123;

    /// <summary>The address stubs/ftd2xx is pointed at (FTD2XX_SIMULATOR).</summary>
    public IPEndPoint EndPoint => (IPEndPoint)_listener.LocalEndpoint;

    public UsbEndpoint(SimulatorConfig config, IEnumerable<SimulatedDevice> devices, CancellationToken stop)
    {
        _stop = stop;
        foreach (var device in devices.Where(d => d.Config.Link == DeviceLink.Usb))
            _ports.Add(((uint)(0x1001 + _ports.Count), $"FT{device.Config.Serial}", device.Config.Name, device));
        if (config.RfDongle != "") _ports.Add(((uint)(0x1001 + _ports.Count), "AMB0001", config.RfDongle, null));
        _radios = devices.Where(d => d.Config.Link == DeviceLink.Radio).Select(d => new Radio(d)).ToList();
        _listener = new TcpListener(IPAddress.Loopback, config.UsbPort ?? 0);
        _listener.Start();
        // The native library reads the variable itself, so it is set in the process environment too (in-process runs).
        Environment.SetEnvironmentVariable("FTD2XX_SIMULATOR", $"{EndPoint}");
        setenv("FTD2XX_SIMULATOR", $"{EndPoint}", 1);
        _ = AcceptAsync();
    }

    [DllImport("libc")]
    private static extern int setenv(string name, string value, int overwrite);

    public void Stop() => _listener.Stop();

    /// <summary>The radio address a device of that serial is paired with, 0 = none.</summary>
    public byte RadioAddress(uint serial)
    {
        lock (_radios) return _radios.Single(r => r.Device.Config.Serial == serial).Address;
    }

    private async Task AcceptAsync()
    {
        try
        {
            while (true) _ = ServeAsync(await _listener.AcceptTcpClientAsync(_stop));
        }
        catch (Exception) { /* stopped */ }
    }

    private async Task ServeAsync(TcpClient client)
    {
        using var _ = client;
        client.NoDelay = true;
        var stream = client.GetStream();
        var line = new StringBuilder();
        try
        {
            for (var b = stream.ReadByte(); b is >= 0 and not '\n'; b = stream.ReadByte()) line.Append((char)b);
            var words = line.ToString().Split(' ');
            if (words[0] == "LIST")
            {
                await stream.WriteAsync(Encoding.ASCII.GetBytes(string.Concat(_ports.Select(p => $"{p.Location} {p.Serial} {p.Description}\n"))), _stop);
                return;
            }
            var port = _ports.FirstOrDefault(p => words is ["OPEN", "L", var l] && $"{p.Location}" == l || words is ["OPEN", "S", var s] && p.Serial == s);
            await stream.WriteAsync(Encoding.ASCII.GetBytes(port.Description == null ? "NO\n" : "OK\n"), _stop);
            if (port.Device != null) await port.Device.ServeModbusAsync(stream);
            else if (port.Description != null) await ServeDongleAsync(stream);
        }
        catch (Exception) { /* closed */ }
    }

    private async Task ServeDongleAsync(Stream stream)
    {
        while (true)
        {
            var request = await SimulatedDevice.ReadRequestAsync(stream, _stop);
            if (request.Status == Status.TimeOut) return; // closed
            if (request.Status != Status.Ok) continue;
            (Status, byte[]) answer;
            lock (_radios)
            {
                try { answer = Dongle((AmbFunc)request.Function, JsonSerializer.Deserialize<AmbMessage>(request.Payload, DevicePayload.Options), DateTime.UtcNow); }
                catch (Exception) { answer = (Status.Error, []); }
            }
            foreach (var frame in RoModbusProtocoll.EncodeMessage(request.TransactionId, request.Function, answer.Item1, answer.Item2))
                await stream.WriteAsync(frame, _stop);
        }
    }

    private (Status, byte[]) Dongle(AmbFunc func, AmbMessage request, DateTime now)
    {
        switch (func)
        {
            case AmbFunc.START:
                _config = request.Config;
                return (Status.Ok, []);
            case AmbFunc.POLL:
                if (_config == 1)
                    foreach (var radio in _radios.Where(r => r.Bootloader && !_events.Any(e => e.Serial == r.Device.Config.Serial)))
                        _events.Add(new AmbMessage { Kind = "FirmwareRequest", Serial = radio.Device.Config.Serial, Address = radio.Address, FirmwareId = radio.Device.Config.FirmwareId, Offset = (int)radio.Image.Length });
                else
                {
                    if (request.Address != 0 && _radios.All(r => r.Address != request.Address) && _radios.FirstOrDefault(r => r.Address == 0 && !r.Bootloader) is { } asking)
                    {
                        (asking.Address, asking.NextMeasure) = (request.Address, now);
                        _events.Add(new AmbMessage { Kind = "Paired", Serial = asking.Device.Config.Serial, Address = asking.Address });
                    }
                    foreach (var radio in _radios.Where(r => r.Address != 0 && !r.Bootloader && r.NextMeasure <= now))
                    {
                        radio.NextMeasure = now.AddSeconds(radio.Device.Config.LogInterval);
                        var (_, measure) = radio.Device.Handle(new(0, (byte)ModbusFunc.READ, Status.Ok, DevicePayload.Request(new MeasurementData())));
                        _events.Add(new AmbMessage { Kind = "Measure", Serial = radio.Device.Config.Serial, Address = radio.Address, Data = measure });
                    }
                }
                var events = JsonSerializer.SerializeToUtf8Bytes(_events, DevicePayload.Options);
                _events.Clear();
                return (Status.Ok, events);
            case AmbFunc.SEND:
                if (_radios.FirstOrDefault(r => r.Device.Config.Serial == request.Serial && r.Address != 0 && !r.Bootloader) is not { } target) return (Status.ConnectionFailed, []);
                switch (DevicePayload.ParseRequest(request.Data))
                {
                    case RfUnpairData when request.Function == (byte)ModbusFunc.WRITE:
                        target.Address = 0;
                        return (Status.Ok, []);
                    case FirmwareUpdateData_Rf_Init when request.Function == (byte)ModbusFunc.WRITE:
                        target.Bootloader = true;
                        target.Image.SetLength(0);
                        return (Status.Ok, []);
                }
                return target.Device.Handle(new(0, request.Function, Status.Ok, request.Data));
            case AmbFunc.FIRMWARE when _config == 1 && _radios.FirstOrDefault(r => r.Bootloader && r.Device.Config.FirmwareId == request.FirmwareId && r.Address == request.Address) is { } loading:
                if (request.Offset != loading.Image.Length) return (Status.Error, []);
                loading.Image.Write(request.Data);
                if (loading.Image.Length < request.Total) return (Status.Ok, []);
                // A whole image: a valid one is taken and the device says so with its end request; a bad one is asked for again.
                if (loading.Device.TakeFirmware(loading.Image.ToArray()))
                {
                    loading.Bootloader = false;
                    _events.Add(new AmbMessage { Kind = "FirmwareRequest", Serial = loading.Device.Config.Serial, Address = loading.Address, FirmwareId = request.FirmwareId, Offset = request.Total });
                }
                loading.Image.SetLength(0);
                return (Status.Ok, []);
            default: // e.g. a USB search asking the dongle who it is
                return (Status.Error, []);
        }
    }
}
