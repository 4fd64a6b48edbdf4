using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using DeviceSimulator;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using wDevicePortable.Driver.Enums;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Client.Tests;

/// <summary>
/// The app's services as the stand-in host registers them, pointed at a device simulator and the cloud stand-in,
/// both on loopback. One per test class; the data folder (configuration store) is the process's own.
/// </summary>
public sealed class AppFixture : IAsyncLifetime
{
    public static readonly string DataFolder = Directory.CreateTempSubdirectory("rms-client-").FullName;

    [ModuleInitializer]
    internal static void LoopbackOnly()
    {
        using var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        Environment.SetEnvironmentVariable("WDEVICE_UDP_BROADCAST", "127.0.0.1");
        Environment.SetEnvironmentVariable("WDEVICE_UDP_MULTICAST", "127.0.0.1");
        Environment.SetEnvironmentVariable("WDEVICE_UDP_PORT", $"{((IPEndPoint)probe.Client.LocalEndPoint!).Port}");
        // The app's cache off Windows is the temp folder (firmware downloads): this process's own.
        Environment.SetEnvironmentVariable("TMPDIR", DataFolder);
    }

    public Simulator Simulator { get; private set; } = null!;
    public WebApplication Cloud { get; private set; } = null!;
    public WebApplication Host { get; private set; } = null!;
    public string CloudUrl => Cloud.Urls.First();

    /// <summary>The Wi-Fi logger (firmware 28) and the LAN logger, each on its own random loopback address, port 502 as the app expects (needs root).</summary>
    public DeviceConfig WifiLogger { get; } = new() { Name = "RMS-LOG-W-T10-D", FirmwareId = FirmwareID.CNV_LOG_W_T10_D, DeviceType = DeviceType.RMS_L_Logger, Serial = 2800001, Address = Loopback(), FirmwareVersion = "1.4", Wifi = "Office" };
    public DeviceConfig LanLogger { get; } = new() { Name = "RMS-LOG-L", FirmwareId = FirmwareID.Log_L, DeviceType = DeviceType.RMS_L, Serial = 100001, Address = Loopback(), FirmwareVersion = "2.1", Channels = [MeasurePointType.Temperature, MeasurePointType.Humidity], LogInterval = 300 };

    /// <summary>A logger on USB of a model the search page adds, and behind the RF dongle a radio logger (pushing every 2 s) and a radio display waiting in its bootloader.</summary>
    public DeviceConfig UsbLogger { get; } = new() { Name = "RMS-LOG-W-D USB", Link = DeviceLink.Usb, FirmwareId = FirmwareID.LOG_W_D_O234567, DeviceType = DeviceType.RMS_L_Logger, Serial = 100010 };
    public DeviceConfig RfLogger { get; } = new() { Name = "RMS-LOG", Link = DeviceLink.Radio, FirmwareId = FirmwareID.LOG, DeviceType = DeviceType.RMS_L_Logger, Serial = 600001, LogInterval = 2 };
    public DeviceConfig RfDisplay { get; } = new() { Name = "RMS-D", Link = DeviceLink.Radio, Bootloader = true, FirmwareId = FirmwareID.Log_T30_L_DISPLAY, DeviceType = DeviceType.RMS_Display, Serial = 1200001 };

    public static string Loopback() => $"127.{Random.Shared.Next(1, 255)}.{Random.Shared.Next(256)}.{Random.Shared.Next(1, 255)}";

    /// <summary>The address of a simulated device, as the LAN search takes it.</summary>
    public string AddressOf(DeviceConfig device) => Simulator.Devices.Single(d => d.Config == device).Address;

    public async Task InitializeAsync()
    {
        Simulator = Simulator.Start(new SimulatorConfig { UdpPort = 0, UsbPort = 0, RfDongle = "AMB8665-RO1", Devices = [WifiLogger, LanLogger, UsbLogger, RfLogger, RfDisplay] });
        Cloud = global::Cloud.Program.Build(["--urls", "http://127.0.0.1:0"]);
        await Cloud.StartAsync();
        Host = Program.Build(HostArgs);
    }

    /// <summary>The host's arguments: loopback, the data folder and the cloud stand-in's settings files.</summary>
    public string[] HostArgs => ["--urls", "http://127.0.0.1:0", "--applicationName", "Host", "--DataFolder", DataFolder,
        "--RemoteSettingsUrls:DeviceFileUrl", $"{CloudUrl}/settings/devices.json",
        "--RemoteSettingsUrls:SupportSettingsFileUrl", $"{CloudUrl}/settings/support.json"];

    public T Get<T>(IServiceScope scope) where T : notnull => scope.ServiceProvider.GetRequiredService<T>();

    public async Task DisposeAsync()
    {
        await Host.DisposeAsync();
        await Cloud.DisposeAsync();
        await Simulator.DisposeAsync();
    }
}
