// Stands in for one RMS device (see Simulator.cs): its state, and the answers it computes from that state and the clock.
using System.Buffers.Binary;
using System.IO.Hashing;
using System.Net;
using System.Net.Sockets;
using System.Text;
using wDevicePortable.Driver;
using wDevicePortable.Driver.AcquireAdjust_Generic;
using wDevicePortable.Driver.AdjustInfo;
using wDevicePortable.Driver.DeleteLogData;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Event;
using wDevicePortable.Driver.Event2;
using wDevicePortable.Driver.Factory;
using wDevicePortable.Driver.FirmwareUpdate;
using wDevicePortable.Driver.Identify;
using wDevicePortable.Driver.Log;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.Driver.Properties;
using wDevicePortable.Driver.SensorData;
using wDevicePortable.Driver.Status;
using wDevicePortable.Driver.Test;
using wDevicePortable.Driver.WifiConfiguration;
using wDevicePortable.PortDriver;
using ModelIP = wDevicePortable.Model.IPAddress;
using Status = wDevicePortable.PortDriver.RoModbusProtocoll.Status;

namespace DeviceSimulator;

public sealed class SimulatedDevice
{
    private const int MaxAcquire = 5;
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(5) };
    /// <summary>Commands every wired device takes besides the data classes of its model.</summary>
    private static readonly Type[] Common = [typeof(IdentifyData), typeof(MeasurementData), typeof(AdjustInfoGeneric), typeof(AcquireDataUserGeneric),
        typeof(AdjustDataUserGeneric), typeof(ResetAdjustDataUserGeneric), typeof(DeleteAcquiredDataUserGeneric)];

    private sealed class AdjustState
    {
        public List<(float Reference, float Measured)> Acquired { get; } = [];
        public float[] UserRefs { get; set; } = [];
        public DateTime UserDate { get; set; }
        public float Offset { get; set; }
    }

    private readonly object _lock = new();
    private readonly CancellationToken _stop;
    private readonly Dictionary<string, object> _stored = [];
    private readonly List<(DateTime Time, EventType Type, string Text)> _events = [];
    private readonly AdjustState[] _adjust;
    private readonly bool[] _switched;
    private readonly string _propertiesKey;
    private TcpListener _listener;
    private ushort _version;
    private DateTime _boot = DateTime.UtcNow, _logStart;
    private bool _online;

    public DeviceConfig Config { get; }
    public IdentifyData Identify { get; }
    /// <summary>Network settings, as discovery reports them and CONFIG changes them.</summary>
    public UdpDiscoveryAnswer Net { get; }
    public IPEndPoint EndPoint => (IPEndPoint)_listener.LocalEndpoint;
    /// <summary>The address the app connects to, e.g. 127.0.0.2 or 127.0.0.2:5020.</summary>
    public string Address => EndPoint.Port == 502 ? $"{EndPoint.Address}" : $"{EndPoint}";
    private string VersionString => $"V{_version >> 8}.{_version & 0xFF}";

    public SimulatedDevice(DeviceConfig config, CancellationToken stop)
    {
        Config = config;
        _stop = stop;
        var version = config.FirmwareVersion.Split('.');
        _version = (ushort)(byte.Parse(version[0]) << 8 | byte.Parse(version.ElementAtOrDefault(1) ?? "0"));
        _logStart = _boot.AddHours(-config.LogHistoryHours);
        _adjust = config.Channels.Select(_ => new AdjustState()).ToArray();
        _switched = new bool[config.Channels.Length];
        Identify = new IdentifyData { FirmwareId = config.FirmwareId, PropertyId = config.PropertyId, FactoryId = 1, StatusId = 1, IdentifyFormat = 1 };
        Net = new UdpDiscoveryAnswer
        {
            IP = ModelIP.Parse(config.Address), SubnetMask = ModelIP.Parse("255.0.0.0"), Gateway = ModelIP.Parse("127.0.0.1"),
            PrimaryDNS = ModelIP.Parse("127.0.0.1"), SecondaryDNS = ModelIP.Any, DHCP = true, Serial = config.Serial, DeviceID = config.DeviceType,
        };

        if (DeviceModels.Create<PropertiesData>(Identify) is { } properties && !config.IsConverter)
        {
            foreach (var p in properties.GetType().GetProperties().Where(p => p.PropertyType == typeof(string))) p.SetValue(properties, "");
            properties.GetType().GetProperty("LogInterval")?.SetValue(properties, config.LogInterval);
            ApplyNet(properties);
            _propertiesKey = Store(properties);
        }
        if (Supports(typeof(WifiConnectionData_WifiLogger)))
            for (var i = 0; i < 10; i++)
                Store(new WifiConnectionData_WifiLogger { Index = i, SSID = i == 0 ? config.Wifi : "", Password = "", LastUsed = i == 0 && config.Wifi != "" ? _boot : default });
        if (Supports(typeof(NtcCurveSensorData))) Store(new NtcCurveSensorData { Name = "" });
        AddEvent(EventType.PowerOn, VersionString);
        if (config.Link == DeviceLink.Tcp) Listen(IPAddress.Parse(config.Address));
    }

    private void Listen(IPAddress address)
    {
        _listener?.Stop();
        var listener = _listener = new TcpListener(address, Config.Port ?? (Config.IsConverter ? 80 : 502));
        listener.Start();
        _ = Task.Run(async () =>
        {
            try
            {
                while (true)
                {
                    var client = await listener.AcceptTcpClientAsync(_stop);
                    _ = Config.IsConverter ? ServeHttpAsync(client) : ServeModbusAsync(client);
                }
            }
            catch (Exception) { /* stopped */ }
        });
    }

    public void Stop() => _listener?.Stop();

    /// <summary>CONFIG from UDP: takes the network settings; a new loopback IP moves the listener there.</summary>
    public void Configure(UdpDiscoveryAnswer config)
    {
        lock (_lock)
        {
            var moved = config.IP.ToString() != Net.IP.ToString() && IPAddress.IsLoopback(IPAddress.Parse(config.IP.ToString()));
            (Net.SubnetMask, Net.Gateway, Net.PrimaryDNS, Net.SecondaryDNS, Net.DHCP) = (config.SubnetMask, config.Gateway, config.PrimaryDNS, config.SecondaryDNS, config.DHCP);
            if (moved) Net.IP = config.IP;
            if (_propertiesKey != null) ApplyNet(_stored[_propertiesKey]);
            AddEvent(EventType.PropertiesChanged, "network");
            if (moved) Listen(IPAddress.Parse(config.IP.ToString()));
        }
    }

    private async Task ServeModbusAsync(TcpClient client)
    {
        using var _ = client;
        await ServeModbusAsync(client.GetStream());
    }

    /// <summary>One request from the stream; TimeOut when the stream has closed.</summary>
    internal static Task<RoModbusProtocoll.Message> ReadRequestAsync(Stream stream, CancellationToken stop) =>
        RoModbusProtocoll.ReadMessageAsync(async n =>
        {
            var buffer = new byte[n];
            try { await stream.ReadExactlyAsync(buffer, stop); return buffer; }
            catch (Exception) { return []; }
        });

    /// <summary>Answers the RoModbus requests on the stream until it closes (a TCP client or a USB link).</summary>
    public async Task ServeModbusAsync(Stream stream)
    {
        while (true)
        {
            var request = await ReadRequestAsync(stream, _stop);
            if (request.Status == Status.TimeOut) return; // closed
            if (request.Status != Status.Ok || Config.Silent) continue; // a damaged request gets no answer
            var (status, payload) = Handle(request);
            var frames = RoModbusProtocoll.EncodeMessage(request.TransactionId, request.Function, status, payload);
            if (Config.CorruptAnswers) frames[^1][9] ^= 0xFF;
            try { foreach (var frame in frames) await stream.WriteAsync(frame, _stop); }
            catch (Exception) { return; }
        }
    }

    /// <summary>The converter's web interface: /cmd/getsn answers the serial, / is its page.</summary>
    private async Task ServeHttpAsync(TcpClient client)
    {
        using var _ = client;
        var stream = client.GetStream();
        using var reader = new StreamReader(stream, leaveOpen: true);
        try
        {
            var target = (await reader.ReadLineAsync(_stop))?.Split(' ').ElementAtOrDefault(1);
            while (!string.IsNullOrEmpty(await reader.ReadLineAsync(_stop))) { }
            var (code, type, body) = target switch
            {
                "/cmd/getsn" => ("200 OK", "text/plain", $"{Config.Serial}"),
                "/" or "/index.html" => ("200 OK", "text/html", $"<!DOCTYPE html><html><head><title>{Config.Name}</title></head><body><h1>{Config.Name}</h1>" +
                    $"<p>Serial: {Config.Serial}<br>Type: {Config.DeviceType}<br>IP: {Net.IP}<br>Up since: {_boot:u}</p></body></html>"),
                _ => ("404 Not Found", "text/plain", "not found"),
            };
            var content = Encoding.UTF8.GetBytes(body);
            await stream.WriteAsync(Encoding.ASCII.GetBytes($"HTTP/1.1 {code}\r\nContent-Type: {type}; charset=utf-8\r\nContent-Length: {content.Length}\r\nConnection: close\r\n\r\n").Concat(content).ToArray(), _stop);
        }
        catch (Exception) { /* client gone */ }
    }

    private bool Supports(Type type) => Common.Contains(type) || DeviceModels.SupportedTypes(Identify).Contains(type);

    internal (Status, byte[]) Handle(RoModbusProtocoll.Message request)
    {
        object data;
        try { data = DevicePayload.ParseRequest(request.Payload); }
        catch (Exception) { return (Status.Error, []); }
        if (data == null || !Supports(data.GetType())) return (Status.UnknownType, []);
        lock (_lock)
        {
            if (request.Function == (byte)ModbusFunc.READ)
                return Read(data, DateTime.UtcNow) is { } answer ? (Status.Ok, DevicePayload.Serialize(answer)) : (Status.Error, []);
            if (request.Function == (byte)ModbusFunc.WRITE)
                return (!Config.WriteProtected && Write(data, DateTime.UtcNow) ? Status.Ok : Status.Error, []);
            return (Status.Error, []);
        }
    }

    /// <summary>A firmware image as a radio device's bootloader received it; false when it is not valid for this device.</summary>
    internal bool TakeFirmware(byte[] image)
    {
        lock (_lock) return Write(new FirmwareUpdateData { FirmwareData = image }, DateTime.UtcNow);
    }

    /// <summary>The request object filled with the device's values, or null for an error.</summary>
    private object Read(object data, DateTime now)
    {
        switch (data)
        {
            case IdentifyData:
                return Identify;
            case StatusData status:
                (status.FirmwareVersion, status.FirmwareVersionString, status.WriteProtected) = (_version, VersionString, Config.WriteProtected);
                if (status is StatusData_Lan lan) (lan.MAC, lan.OnlineMode, lan.DeviceTime) = (Mac(), _online, now);
                if (status is StatusData_Rf rf) rf.DeviceTime = now;
                if (status is StatusData_WifiLogger wifi)
                {
                    wifi.ConnectedWifiSsid = _stored.Values.OfType<WifiConnectionData_WifiLogger>().Where(w => w.SSID != "").MaxBy(w => w.LastUsed)?.SSID ?? "";
                    AlarmLimitDisplay Limit(int i) => new() { LowAlarm = Config.AlarmLimits[i][0], HighAlarm = Config.AlarmLimits[i][1] };
                    (wifi.AlarmLimitDisplayInput1Warning, wifi.AlarmLimitDisplayInput1Alarm, wifi.AlarmLimitDisplayInput2Warning, wifi.AlarmLimitDisplayInput2Alarm) = (Limit(0), Limit(1), Limit(2), Limit(3));
                }
                return status;
            case FactoryData factory:
                (factory.Serial, factory.DeviceType, factory.PCBVersion, factory.RPC) = (Config.Serial, Config.DeviceType, 1, $"RPC-{Config.Serial}");
                if (factory is FactoryData_Lan lanFactory) lanFactory.MAC = Mac();
                return factory;
            case MeasurementData measurement:
                (measurement.Serial, measurement.MeasureTime) = (Config.Serial, now);
                measurement.Values = Config.Channels.Select((type, i) => new MeasurementValue { Value = Value(i, now), ValueType = type }).ToArray();
                return measurement;
            case LogData log:
                log.Data = LogEntries(Utc(log.From), Utc(log.To) < now ? Utc(log.To) : now);
                return log;
            case EventData events:
                events.Events = _events.Select(e => new EventEntry { Timestamp = e.Time, Type = (int)e.Type, FormatParameter = e.Text }).ToList();
                return events;
            case EventData2 events:
                events.DeviceEvents = _events.Where(e => e.Time >= Utc(events.FromTime) && e.Time <= Utc(events.ToTime))
                    .Select(e => new DeviceEventEntry { Timestamp = e.Time, Level = (int)EventLevel.Info, Type = (int)e.Type, Parameter = e.Text }).ToList();
                return events;
            case AdjustInfoGeneric info when info.Index < _adjust.Length:
                var adjust = _adjust[info.Index];
                (info.ValueType, info.MaxAcquireCount, info.AcquiredCount, info.FactoryAdjustCount) = (Config.Channels[info.Index], MaxAcquire, (byte)adjust.Acquired.Count, 255);
                info.Acquired = adjust.Acquired.Select(a => new AcquiredEntry { Reference = a.Reference }).ToArray();
                (info.UserAdjustCount, info.UserAdjustDate, info.UserAdjustRefs) = ((byte)(adjust.UserRefs.Length == 0 ? 255 : adjust.UserRefs.Length), adjust.UserDate, adjust.UserRefs);
                return info;
            case AdjustInfoGeneric:
                return null;
            default:
                return _stored.GetValueOrDefault(Key(data), data);
        }
    }

    /// <summary>Carries out a write; false answers Error.</summary>
    private bool Write(object data, DateTime now)
    {
        AdjustState Adjust(byte index) => index < _adjust.Length ? _adjust[index] : null;
        switch (data)
        {
            case FirmwareUpdateData firmware:
                var image = firmware.FirmwareData;
                if (image.Length < 8 || BinaryPrimitives.ReadUInt16LittleEndian(image) != (ushort)Config.FirmwareId
                    || BinaryPrimitives.ReadUInt32LittleEndian(image.AsSpan(4)) != Crc32.HashToUInt32(image.AsSpan(8)))
                    return false;
                _version = BinaryPrimitives.ReadUInt16LittleEndian(image.AsSpan(2));
                AddEvent(EventType.FirmwareUpdated, VersionString);
                return true;
            case TestDataReset or TestDataReset_LanDevices:
                _boot = now;
                AddEvent(EventType.PowerOn, VersionString);
                return true;
            case TestDataClearDataLog or DeleteLogDataData:
                _logStart = now;
                AddEvent(EventType.LogCleared, "");
                return true;
            case AcquireDataUserGeneric acquire when Adjust(acquire.Index) is { Acquired.Count: < MaxAcquire } adjust:
                adjust.Acquired.Add((acquire.RefValue, acquire.MeasureValue));
                return true;
            case AdjustDataUserGeneric command when Adjust(command.Index) is { Acquired.Count: > 0 } adjust:
                // The points were measured with the present offset, so the new one adds their mean deviation to it.
                adjust.Offset += adjust.Acquired.Average(a => a.Reference - a.Measured);
                (adjust.UserRefs, adjust.UserDate) = (adjust.Acquired.Select(a => a.Reference).ToArray(), Utc(command.AdjustDate));
                if (command.DeleteAcquired) adjust.Acquired.Clear();
                AddEvent(EventType.Adjusted, $"{command.Index}");
                return true;
            case ResetAdjustDataUserGeneric reset when Adjust(reset.Index) is { } adjust:
                (adjust.Offset, adjust.UserRefs, adjust.UserDate) = (0, [], Utc(reset.ResetDate));
                AddEvent(EventType.Adjusted, $"{reset.Index}");
                return true;
            case DeleteAcquiredDataUserGeneric delete when Adjust(delete.Index) is { } adjust:
                if (delete.DeleteIndex == 0xFF) adjust.Acquired.Clear();
                else if (delete.DeleteIndex < adjust.Acquired.Count) adjust.Acquired.RemoveAt(delete.DeleteIndex);
                else return false;
                return true;
            case TestDataSwitchValue toggle when toggle.Index < _switched.Length:
                _switched[toggle.Index] = !_switched[toggle.Index];
                return true;
            case PropertiesData or WifiConnectionData_WifiLogger or NtcCurveSensorData:
                Store(data);
                AddEvent(EventType.PropertiesChanged, data.GetType().Name);
                if (data is PropertiesData && WebService() is { } url) _ = ContactCloudAsync(url);
                return true;
            default:
                return false;
        }
    }

    /// <summary>Value of a channel at time t: a slow sine around a typical value, or the simulator property, plus the user adjustment.</summary>
    private float Value(int channel, DateTime t)
    {
        if (Property($"Simulator{channel + 1}Enable") is true) return (float)Property($"Simulator{channel + 1}Value");
        if (Config.Channels[channel] == MeasurePointType.DigitalOutAlarmSum) return _switched[channel] ? 1 : 0; // an output
        var (middle, amplitude) = Config.Channels[channel] switch
        {
            MeasurePointType.Temperature or MeasurePointType.TempFlex => (21.0, 2.0),
            MeasurePointType.Humidity or MeasurePointType.RHFlex => (45, 5),
            MeasurePointType.DewPoint or MeasurePointType.Dewpoint => (9, 1),
            MeasurePointType.AirPressure or MeasurePointType.Pressure => (1013, 3),
            MeasurePointType.CO2Val => (600, 50),
            _ => (10, 1),
        };
        return (float)(middle + amplitude * Math.Sin(2 * Math.PI * (t - DateTime.UnixEpoch).TotalSeconds / 3600 + channel)) + _adjust[channel].Offset;
    }

    /// <summary>
    /// The records between from and to, one per log interval (times on whole intervals). Like a
    /// device reading whole records, it includes the record in progress at from, which may start before from.
    /// </summary>
    private List<LogDataEntry> LogEntries(DateTime from, DateTime to)
    {
        var interval = TimeSpan.FromSeconds(Convert.ToDouble(Property("LogInterval") ?? Config.LogInterval));
        if (interval <= TimeSpan.Zero) return []; // logging off
        var start = from > _logStart ? from : _logStart;
        start = new DateTime(start.Ticks - start.Ticks % interval.Ticks, DateTimeKind.Utc);
        if (start < _logStart) start += interval;
        var entries = new List<LogDataEntry>();
        for (var t = start; t <= to; t += interval)
            entries.Add(new LogDataEntry
            {
                Timestamp = t,
                MeasureValues = Config.Channels.Select((type, i) => (type, i)).GroupBy(c => c.type).ToDictionary(g => g.Key, g => g.Select(c => Value(c.i, t)).ToList()),
            });
        return entries;
    }

    /// <summary>The RMS web-service address in the properties: WebServicePath, or host, port and path.</summary>
    private string WebService() =>
        Property("WebServicePath") is string { Length: > 0 } path ? path.TrimEnd('/')
        : Property("WebServiceHost") is string { Length: > 0 } host ? $"http://{host}:{Property("WebServicePort")}{Property("WebServiceUrl")}".TrimEnd('/') : null;

    /// <summary>A written web-service address makes the device report to it and confirm the pairing (only on loopback).</summary>
    private async Task ContactCloudAsync(string url)
    {
        if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !uri.IsLoopback) return;
        try
        {
            (await Http.GetAsync($"{url}/GetTimeString?serial={Config.Serial}&firmwareId={(int)Config.FirmwareId}", _stop)).EnsureSuccessStatusCode();
            _online = true;
            await Http.GetAsync($"{url}/ConfirmPairing?serial={Config.Serial}", _stop);
        }
        catch (Exception) { _online = false; }
    }

    private object Property(string name) => _propertiesKey == null ? null : _stored[_propertiesKey].GetType().GetProperty(name)?.GetValue(_stored[_propertiesKey]);

    private void ApplyNet(object properties)
    {
        foreach (var (name, value) in new (string, object)[] { ("IPAddress", Net.IP), ("Subnet", Net.SubnetMask), ("Gateway", Net.Gateway), ("PrimaryDNS", Net.PrimaryDNS), ("SecondaryDNS", Net.SecondaryDNS), ("Dhcp", Net.DHCP) })
            properties.GetType().GetProperty(name)?.SetValue(properties, value);
    }

    /// <summary>Stored data is kept per class, and per Index where the class has one (Wi-Fi slots).</summary>
    private static string Key(object data) => data.GetType().Name + (data.GetType().GetProperty("Index")?.GetValue(data) is { } index ? $"#{index}" : "");

    private string Store(object data)
    {
        _stored[Key(data)] = data;
        return Key(data);
    }

    private void AddEvent(EventType type, string text) => _events.Add((DateTime.UtcNow, type, text));

    private wDevicePortable.Model.PhysicalAddress Mac() => new([0x00, 0x1B, 0x6E, (byte)(Config.Serial >> 16), (byte)(Config.Serial >> 8), (byte)Config.Serial]);

    private static DateTime Utc(DateTime t) => t.Kind == DateTimeKind.Local ? t.ToUniversalTime() : DateTime.SpecifyKind(t, DateTimeKind.Utc);
}
