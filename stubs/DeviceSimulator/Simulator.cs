// Stands in for the RMS devices on the network: wired/Wi-Fi loggers answering RoModbus frames over TCP (framing and
// payloads from stubs/wDevicePortable), converters answering HTTP, and one UDP responder for discovery and CONFIG.
// Devices come from a JSON file (devices.json); every answer is computed from the device's state and the clock.
// Only loopback addresses are used: each device listens on its own 127.x.y.z address. Devices on USB and behind the
// RF dongle are reached through the USB endpoint instead (UsbEndpoint.cs).
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.Json.Serialization;
using wDevicePortable.Driver;
using wDevicePortable.Driver.Enums;
using wDevicePortable.PortDriver;

namespace DeviceSimulator;

public sealed class SimulatorConfig
{
    public string UdpAddress { get; set; } = "127.0.0.1";
    /// <summary>UDP port of discovery and CONFIG (the app sends to 502; WDEVICE_UDP_PORT changes that); 0 = any free one.</summary>
    public int UdpPort { get; set; } = 502;
    /// <summary>Loopback TCP port of the USB endpoint stubs/ftd2xx talks to (UsbEndpoint.cs); null = no USB devices, 0 = any free one.</summary>
    public int? UsbPort { get; set; }
    /// <summary>USB description of the RF dongle on the USB endpoint (AMB8665-RO1 or AMB9665-RO1); "" = none.</summary>
    public string RfDongle { get; set; } = "";
    public List<DeviceConfig> Devices { get; set; } = [];

    public static readonly JsonSerializerOptions Json = new() { Converters = { new JsonStringEnumConverter() }, ReadCommentHandling = JsonCommentHandling.Skip };
}

/// <summary>How a device is reached: its own TCP address, USB (the USB endpoint), or radio (behind the RF dongle).</summary>
public enum DeviceLink { Tcp, Usb, Radio }

public sealed class DeviceConfig
{
    public string Name { get; set; } = "";
    public DeviceLink Link { get; set; }
    /// <summary>A radio device sitting in its bootloader: it waits for a firmware restore.</summary>
    public bool Bootloader { get; set; }
    public FirmwareID FirmwareId { get; set; }
    public int PropertyId { get; set; } = 1;
    public DeviceType DeviceType { get; set; }
    public uint Serial { get; set; }
    public string Address { get; set; } = "127.0.0.1";
    /// <summary>TCP port of RoModbus (a converter: of HTTP); default 502 (converter 80), 0 = any free one.</summary>
    public int? Port { get; set; }
    /// <summary>"major.minor".</summary>
    public string FirmwareVersion { get; set; } = "1.0";
    public MeasurePointType[] Channels { get; set; } = [MeasurePointType.Temperature];
    /// <summary>Seconds; the LogInterval property, where the device has one, overrides it.</summary>
    public uint LogInterval { get; set; } = 60;
    /// <summary>How far back the log reaches at start.</summary>
    public double LogHistoryHours { get; set; } = 24;
    /// <summary>SSID in the first Wi-Fi slot of a Wi-Fi logger at start.</summary>
    public string Wifi { get; set; } = "";
    /// <summary>Display limits [low, high]: input 1 warning, input 1 alarm, input 2 warning, input 2 alarm.</summary>
    public float[][] AlarmLimits { get; set; } = [[5, 30], [0, 35], [20, 70], [10, 80]];
    /// <summary>Refuses every write (status Error) and reports WriteProtected.</summary>
    public bool WriteProtected { get; set; }
    /// <summary>Faults, changeable while running: no TCP answers at all / answers with a wrong CRC.</summary>
    public bool Silent { get; set; }
    public bool CorruptAnswers { get; set; }

    public bool IsConverter => DeviceType is DeviceType.TagoRmsBridge or DeviceType.TagoRmsBridgeRf;
}

/// <summary>The running devices; dispose to stop them.</summary>
public sealed class Simulator : IAsyncDisposable
{
    private readonly UdpClient _udp;
    private readonly CancellationTokenSource _stop = new();

    public IReadOnlyList<SimulatedDevice> Devices { get; }
    public UsbEndpoint? Usb { get; }
    public int UdpPort => ((IPEndPoint)_udp.Client.LocalEndPoint!).Port;

    private Simulator(SimulatorConfig config)
    {
        _udp = new UdpClient(new IPEndPoint(IPAddress.Parse(config.UdpAddress), config.UdpPort));
        Devices = config.Devices.Select(c => new SimulatedDevice(c, _stop.Token)).ToList();
        if (config.UsbPort != null) Usb = new UsbEndpoint(config, Devices, _stop.Token);
        _ = ServeUdpAsync();
    }

    public static Simulator Start(SimulatorConfig config) => new(config);

    public static async Task Main(string[] args)
    {
        var file = args.FirstOrDefault() ?? Path.Combine(AppContext.BaseDirectory, "devices.json");
        await using var simulator = Start(JsonSerializer.Deserialize<SimulatorConfig>(File.ReadAllText(file), SimulatorConfig.Json)!);
        foreach (var d in simulator.Devices)
            Console.WriteLine($"{d.Config.Name} serial {d.Config.Serial}: {(d.Config.IsConverter ? "HTTP" : "RoModbus")} on {(d.Config.Link == DeviceLink.Tcp ? d.EndPoint : d.Config.Link)}");
        if (simulator.Usb != null) Console.WriteLine($"USB devices: FTD2XX_SIMULATOR={simulator.Usb.EndPoint}");
        Console.WriteLine($"Discovery on UDP port {simulator.UdpPort}. Ctrl+C ends.");
        var end = new TaskCompletionSource();
        Console.CancelKeyPress += (_, e) => { e.Cancel = true; end.TrySetResult(); };
        await end.Task;
    }

    /// <summary>DISCOVER: every device answers with its network settings; CONFIG: the device of that serial takes them.</summary>
    private async Task ServeUdpAsync()
    {
        while (!_stop.IsCancellationRequested)
        {
            try
            {
                var received = await _udp.ReceiveAsync(_stop.Token);
                var pos = 0;
                var request = await RoModbusProtocoll.ReadMessageAsync(n => Task.FromResult(pos + n <= received.Buffer.Length ? received.Buffer[pos..(pos += n)] : []));
                if (request.Status != RoModbusProtocoll.Status.Ok) continue;
                if (request.Function == (byte)ModbusFunc.DISCOVER)
                    foreach (var device in Devices.Where(d => d.Config.Link == DeviceLink.Tcp))
                        await _udp.SendAsync(RoModbusProtocoll.EncodeMessage(request.TransactionId, request.Function, RoModbusProtocoll.Status.Ok, device.Net.SerializeWriteParameter())[0], received.RemoteEndPoint, _stop.Token);
                else if (request.Function == (byte)ModbusFunc.CONFIG && request.Payload.Length >= 26)
                {
                    var config = new UdpDiscoveryAnswer();
                    config.DeserializeReadAnswer(request.Payload);
                    Devices.FirstOrDefault(d => d.Config.Serial == config.Serial)?.Configure(config);
                }
            }
            catch (OperationCanceledException) { }
            catch (ObjectDisposedException) { return; }
            catch (SocketException) { }
        }
    }

    public ValueTask DisposeAsync()
    {
        _stop.Cancel();
        _udp.Dispose();
        Usb?.Stop();
        foreach (var device in Devices) device.Stop();
        return ValueTask.CompletedTask;
    }
}
