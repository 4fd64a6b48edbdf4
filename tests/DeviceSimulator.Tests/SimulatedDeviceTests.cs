/*
 * Runs the app's device driver stack against the device simulator over loopback. A module
 * initializer picks a free UDP port and sets discovery's broadcast, multicast and port variables
 * before any test runs. One IDeviceDiscovery built from AddDeviceDriver is shared by all tests.
 * Each test starts its own simulator with devices on random 127.x.y.z addresses and connects
 * through discovery by address using TCPAsync_AutoClose. It then checks one job: model
 * identification, UDP discovery, silent devices, status and measurement, log windows, property
 * writes, adjustment, firmware update, reset, damaged answers or write protection.
 */
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.IO.Hashing;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using Brasatra.RMS.App.Lib.DeviceDriver.Extensions;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Brasatra.RMS.App.Lib.DeviceDriver.Rms;
using DeviceSimulator;
using Microsoft.Extensions.DependencyInjection;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Event2;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.Driver.Properties;
using wDevicePortable.Driver.WifiConfiguration;
using wDeviceWin.PortDrivers;
using static wDevicePortable.PortDriver.RoModbusProtocoll.Status;

namespace DeviceSimulator.Tests;

/// <summary>
/// Keeps the UDP port chosen at load so that simulators started for UDP discovery listen on the
/// port discovery uses.
/// </summary>
internal static class LoopbackOnly
{
    public static int UdpPort { get; private set; }

    /// <summary>Discovery in this test assembly stays on 127.0.0.1, on a free UDP port.</summary>
    [ModuleInitializer]
    internal static void Init()
    {
        // Binding to port 0 makes the system choose a free port; the probe is disposed right away
        // and only its number is kept.
        using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            UdpPort = ((IPEndPoint)probe.Client.LocalEndPoint!).Port;
        Environment.SetEnvironmentVariable("WDEVICE_UDP_BROADCAST", "127.0.0.1");
        Environment.SetEnvironmentVariable("WDEVICE_UDP_MULTICAST", "127.0.0.1");
        // Discovery reads the port from this variable, so it matches the simulator's port.
        Environment.SetEnvironmentVariable("WDEVICE_UDP_PORT", $"{UdpPort}");
    }
}

/// <summary>The app's device jobs through DeviceDiscovery and RmsDevice against simulated devices, each on its own random loopback address.</summary>
public class SimulatedDeviceTests
{
    /// <summary>
    /// Handed to every discovery call as the port driver type for TCP connections.
    /// </summary>
    private static readonly Type Tcp = typeof(TCPAsync_AutoClose);
    /// <summary>
    /// Built once in the static initializer and shared by every test in the class.
    /// </summary>
    private static readonly IDeviceDiscovery Discovery = CreateDiscovery();

    private static IDeviceDiscovery CreateDiscovery()
    {
        var services = new ServiceCollection();
        services.AddDeviceDriver();
        return services.BuildServiceProvider().GetRequiredService<IDeviceDiscovery>();
    }

    private static string Loopback() => $"127.{Random.Shared.Next(1, 255)}.{Random.Shared.Next(256)}.{Random.Shared.Next(1, 255)}";

    /// <summary>A Wi-Fi logger; port null = 502 (discovery connects there; binding it needs root), 0 = a free one.</summary>
    private static DeviceConfig Wifi(int? port = 0) => new() { FirmwareId = FirmwareID.CNV_LOG_W_T10_D, DeviceType = DeviceType.RMS_L_Logger, Serial = 2800001, Address = Loopback(), Port = port, FirmwareVersion = "1.4", Wifi = "Office" };

    /// <summary>
    /// Only UDP tests get the reserved port; the others pass 0.
    /// </summary>
    private static Simulator Start(bool udp, params DeviceConfig[] devices) =>
        Simulator.Start(new SimulatorConfig { UdpPort = udp ? LoopbackOnly.UdpPort : 0, Devices = [.. devices] });

    /// <summary>
    /// Connects to the first simulated device by its address.
    /// </summary>
    private static async Task<IRmsDevice> Connect(Simulator simulator) => await Discovery.DiscoverySingleRmsDevice(Tcp, simulator.Devices[0].Address);

    [Fact]
    public async Task DiscoveryByAddressIdentifiesTheModel()
    {
        // The Wi-Fi logger uses port 502 here because discovery by address connects there.
        await using var simulator = Start(false, Wifi(null), new DeviceConfig { FirmwareId = FirmwareID.Log_L, DeviceType = DeviceType.RMS_L, Serial = 100001, Address = Loopback() });
        var found = new ConcurrentBag<IRmsDevice>();
        foreach (var device in simulator.Devices)
            await Discovery.DiscoverRmsDevice(Tcp, device.Address, (d, _) => found.Add(d));

        // The Wi-Fi model must become RmsLogWifi with name, version and MAC taken from the device.
        var wifi = Assert.IsType<RmsLogWifi>(found.Single(d => d.Identify.Serial == 2800001));
        Assert.Equal(("RMS-LOG-W-T10-D", "V1.4", "00-1B-6E-2A-B9-81"), (wifi.Identify.Name, wifi.Identify.FirmwareVersionString, wifi.Identify.MacAddess));
        Assert.IsType<RmsLogL>(found.Single(d => d.Identify.Serial == 100001));
    }

    [Fact]
    public async Task UdpDiscoveryFindsLoggersAndTheConverterByItsWebInterface()
    {
        await using var simulator = Start(true, Wifi(null), new DeviceConfig { FirmwareId = FirmwareID.Log_L, DeviceType = DeviceType.RMS_L, Serial = 100001, Address = Loopback() },
            new DeviceConfig { DeviceType = DeviceType.TagoRmsBridge, Serial = 900001, Address = Loopback() });
        var found = new ConcurrentDictionary<uint, IRmsDevice>();

        // A null address makes discovery search over UDP; results are keyed by the serial in each
        // answer.
        await Discovery.DiscoverRmsDevice(Tcp, null, (device, answer) => found[answer.Serial] = device);

        // All three answer: both loggers and the bridge.
        Assert.Equal(3, found.Count);
        Assert.IsType<RmsLogWifi>(found[2800001]);
        Assert.IsType<RmsLogL>(found[100001]);
        Assert.NotNull(Assert.IsType<RmsConverter>(found[900001]).Status); // its /cmd/getsn answered the serial
    }

    [Fact]
    public async Task SilentDeviceIsKeptWithTheIdentityOfItsUdpAnswer()
    {
        var config = Wifi(null);
        // A silent device answers discovery but not the connection that follows, so its identity
        // can come only from the UDP answer.
        config.Silent = true;
        await using var simulator = Start(true, config);
        IRmsDevice found = null;

        await Discovery.DiscoverRmsDevice(Tcp, null, (device, _) => found = device);

        // IdentifyRestored marks an identity taken from the answer rather than read from the
        // device.
        Assert.Equal((true, 2800001), (found.IdentifyRestored, found.Identify.Serial));
        // A short timeout keeps the failing status read quick.
        found.Timeout = 300;
        Assert.Equal(TimeOut, await found.ReadStatus());
    }

    [Fact]
    public async Task StatusAndMeasurementComeFromTheDevice()
    {
        // Port 0 gives the device a free port.
        await using var simulator = Start(false, Wifi());
        var device = await Connect(simulator);

        Assert.Equal(Ok, await device.ReadStatus());
        var (status, measurement) = await device.Read(new MeasurementData());

        Assert.Equal(("Office", false, false, 30f), (device.Status.ConnectedWifiSsid, device.Status.RmsOnline, device.Status.WriteProtected, device.Status.AlarmLimitDisplayInput1Warning.HighAlarm));
        // The device clock is expected within five seconds of this machine's.
        Assert.InRange(device.Status.DeviceTimeDeviation!.Value.TotalSeconds, -5, 5);
        Assert.Equal(Ok, status);
        Assert.Equal(MeasurePointType.Temperature, Assert.Single(measurement.Values).ValueType);
        // The simulated temperature is expected between 19 and 23.
        Assert.InRange(measurement.Values[0].Value, 19, 23);
    }

    [Fact]
    public async Task LogReadKeepsOnlyTheWindow()
    {
        await using var simulator = Start(false, Wifi());
        var device = await Connect(simulator);
        var start = DateTime.UtcNow.AddMinutes(-20);
        // Truncates to the minute and adds 30 s. A start of 10:07:42 gives 10:07:00, so the window
        // opens at 10:07:30 and closes at 10:17:30.
        var from = new DateTime(start.Ticks - start.Ticks % TimeSpan.TicksPerMinute, DateTimeKind.Utc).AddSeconds(30);

        var (status, log) = await device.ReadLogData(from, from.AddMinutes(10), default, null);

        // The device also sends its record from before the window (from - 30 s); the app drops it.
        Assert.Equal(Ok, status);
        // With one record a minute, i from 1 to 10 gives offsets of 30, 90 … 570 s, which are
        // 10:08:00 to 10:17:00 in that example.
        Assert.Equal(Enumerable.Range(1, 10).Select(i => from.AddSeconds(60 * i - 30)), log.Data.Select(e => e.Timestamp));
    }

    [Fact]
    public async Task WrittenPropertiesAreReadBack()
    {
        await using var simulator = Start(false, Wifi());
        var device = await Connect(simulator);
        // Properties must be read before they can be changed; entries 0 and 3 are cast to their
        // specific types.
        Assert.Equal(Ok, await device.ReadProperties());
        ((PropertiesData_WifiLogger)device.Properties[0]).LogInterval = 600;
        ((WifiConnectionData_WifiLogger)device.Properties[3]).SSID = "Lab";

        Assert.Equal(Ok, await device.WriteProperties());

        // A fresh connection proves the values come back from the device, not from the cached
        // objects.
        var again = await Connect(simulator);
        Assert.Equal(Ok, await again.ReadProperties());
        Assert.Equal((600u, "Lab"), (((PropertiesData_WifiLogger)again.Properties[0]).LogInterval, ((WifiConnectionData_WifiLogger)again.Properties[3]).SSID));
    }

    [Fact]
    public async Task AdjustUsesTheAcquiredPoints()
    {
        await using var simulator = Start(false, Wifi());
        var device = await Connect(simulator);

        // Two acquired points; the test expects the middle argument of each, 21 and 31, to be kept
        // as the reference.
        Assert.Equal(Ok, await device.Acquire(0, MeasurePointType.Temperature, 20.5f, 21f, 20.5f));
        Assert.Equal(Ok, await device.Acquire(0, MeasurePointType.Temperature, 30.5f, 31f, 30.5f));
        Assert.Equal(Ok, await device.Adjust(0, MeasurePointType.Temperature));
        var (status, info) = await device.ReadAdjustInfo(0, MeasurePointType.Temperature);

        // After Adjust the acquired count is 0 and two user references are stored.
        Assert.Equal((Ok, 0, 2), (status, (int)info.AcquiredCount, (int)info.UserAdjustCount));
        Assert.Equal([21f, 31f], info.UserAdjustRefs);
    }

    /// <summary>
    /// Builds a 10,000-byte image: bytes 0–1 hold the firmware id and bytes 2–3 the version, both
    /// little-endian. Bytes 4–7 hold the CRC-32 of the random data from byte 8 onward.
    /// </summary>
    private static byte[] Image(ushort firmwareId, ushort version)
    {
        var image = new byte[10_000];
        Random.Shared.NextBytes(image.AsSpan(8));
        BinaryPrimitives.WriteUInt16LittleEndian(image, firmwareId);
        BinaryPrimitives.WriteUInt16LittleEndian(image.AsSpan(2), version);
        BinaryPrimitives.WriteUInt32LittleEndian(image.AsSpan(4), Crc32.HashToUInt32(image.AsSpan(8)));
        return image;
    }

    [Fact]
    public async Task FirmwareUpdateReportsProgressAndTheNewVersion()
    {
        await using var simulator = Start(false, Wifi());
        var device = await Connect(simulator);
        var damaged = Image(28, 0x0203);
        // Flipping one bit of the last data byte breaks the CRC, so the device must reject this
        // image.
        damaged[^1] ^= 1;
        var progress = new List<decimal>();

        Assert.Equal(Error, await device.UpdateFirmware(new MemoryStream(damaged), null));
        Assert.Equal(Ok, await device.UpdateFirmware(new MemoryStream(Image(28, 0x0203)), progress.Add));

        // Progress must be reported more than once and end at 100.
        Assert.True(progress.Count > 1 && progress[^1] == 100m);
        Assert.Equal(Ok, await device.ReadIdentify());
        // Version 0x0203 reads back as "V2.3", the high byte before the dot and the low byte after
        // it.
        Assert.Equal("V2.3", device.Identify.FirmwareVersionString);
    }

    [Fact]
    public async Task ResetRestartsTheDevice()
    {
        await using var simulator = Start(false, Wifi());
        var device = await Connect(simulator);
        // Taken before the reset so the event window covers the power-on.
        var before = DateTime.UtcNow;

        Assert.Equal(Ok, await device.ResetDevice());

        var events = device.CreateSpecific<EventData2>();
        (events.FromTime, events.ToTime) = (before, before.AddDays(1));
        Assert.Equal(Ok, (await device.Read(events)).Status);
        // Exactly one event in the window, and it is PowerOn.
        Assert.Equal((int)EventType.PowerOn, Assert.Single(events.DeviceEvents).Type);
    }

    [Fact]
    public async Task DamagedAnswerGivesChecksumErrorAndKeepsTheLastStatus()
    {
        await using var simulator = Start(false, Wifi());
        var device = await Connect(simulator);
        var last = device.Status;
        // Corruption is switched on after connecting, so the connection itself succeeds.
        simulator.Devices[0].Config.CorruptAnswers = true;

        Assert.Equal(CheckSumErr, await device.ReadStatus());
        // The failed read leaves the previous status object in place.
        Assert.Same(last, device.Status);
    }

    [Fact]
    public async Task WriteProtectedDeviceRefusesWritesAndSaysSo()
    {
        var config = Wifi();
        config.WriteProtected = true;
        await using var simulator = Start(false, config);
        var device = await Connect(simulator);
        Assert.Equal(Ok, await device.ReadProperties());

        // The write is refused, and the following status read reports the protection.
        Assert.Equal(Error, await device.WriteProperties());
        Assert.Equal(Ok, await device.ReadStatus());
        Assert.True(device.Status.WriteProtected);
    }
}
