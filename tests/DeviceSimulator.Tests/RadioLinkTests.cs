/*
 * Starts the device simulator with an RF dongle on its USB endpoint and two radio loggers, then
 * drives them through the RF controller resolved from AddDeviceDriver. The controller is restarted
 * and pairing stays on until DeviceAdded has fired twice. The test then checks that the simulator
 * gave the two loggers different radio addresses. It cancels a firmware upload from its first
 * progress report and expects ErrorStatedUpload, a logger timeout of 20000, and a normal
 * measurement read from the other logger.
 */
using System.Collections.Concurrent;
using Brasatra.RMS.App.Lib.DeviceDriver.Extensions;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Measurement;
using static wDevicePortable.PortDriver.RoModbusProtocoll.Status;

namespace DeviceSimulator.Tests;

/// <summary>The RF dongle's link through the app's controller, against radio loggers behind the simulator's USB endpoint.</summary>
public class RadioLinkTests
{
    [Fact]
    public async Task LoggersPairedInOneWindowGetAddressesOfTheirOwnAndACancelledFirmwareUpdateRestoresTheLink()
    {
        // Both loggers share this configuration and differ only in serial.
        static DeviceConfig Radio(uint serial) => new() { Name = "RMS-LOG", Link = DeviceLink.Radio, FirmwareId = FirmwareID.LOG, DeviceType = DeviceType.RMS_L_Logger, Serial = serial, LogInterval = 1 };
        // Disposed at the end of the test by await using.
        await using var simulator = Simulator.Start(new SimulatorConfig { UdpPort = 0, UsbPort = 0, RfDongle = "AMB8665-RO1", Devices = [Radio(600001), Radio(600002)] });
        var services = new ServiceCollection();
        services.AddDeviceDriver();
        await using var provider = services.BuildServiceProvider();
        var rf = provider.GetRequiredService<IRmsRfDeviceController>();
        var added = new ConcurrentQueue<int>();
        var both = new TaskCompletionSource();
        // Events may arrive on different threads, so a concurrent queue collects the serials;
        // TrySetResult tolerates being reached more than once.
        rf.DeviceAdded += (_, serial) => { added.Enqueue(serial); if (added.Count == 2) both.TrySetResult(); };

        await rf.Restart();
        rf.SetRespondPairing(true);
        // Fails after 20 seconds if fewer than two loggers paired.
        await both.Task.WaitAsync(TimeSpan.FromSeconds(20));
        rf.SetRespondPairing(false);
        // Distinct radio addresses show that loggers paired in the same window are told apart.
        Assert.NotEqual(simulator.Usb!.RadioAddress(600001), simulator.Usb.RadioAddress(600002));

        // The caller cancels once the transfer has begun: the link goes back to normal and the device keeps its timeout.
        var logger = rf.PairedDevices[600001];
        // The progress callback cancels on its first report, so cancellation comes only after the
        // transfer has started.
        using var cancel = new CancellationTokenSource();
        Assert.Equal(ErrorStatedUpload, await logger.UpdateFirmware(new MemoryStream(new byte[3000]), _ => cancel.Cancel(), cancel.Token));
        Assert.Equal(20000, logger.Timeout);
        // The second logger still reads Ok, so the link works again after the cancelled update.
        Assert.Equal(Ok, (await rf.PairedDevices[600002].Read(new MeasurementData())).Status);
    }
}
