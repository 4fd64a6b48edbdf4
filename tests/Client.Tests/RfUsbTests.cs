/*
 * Runs the USB search and the RF dongle's jobs through the app's view models against the
 * simulator's USB endpoint. One test finds and adds the USB logger. The pairing and restore tests
 * wait on PropertyChanged and RF controller events through TaskCompletionSources limited to 20
 * seconds. The restore test feeds a generated image to a radio display in restore mode. FilePicker
 * builds an IDevicePlatformService whose only working call is OpenFile.
 */
using System.Buffers.Binary;
using System.IO.Hashing;
using System.Reflection;
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Properties;
using Status = wDevicePortable.PortDriver.RoModbusProtocoll.Status;

namespace Client.Tests;

/// <summary>The USB search and the RF dongle's jobs, through stubs/ftd2xx and the simulator's USB endpoint.</summary>
public class RfUsbTests(AppFixture app) : IClassFixture<AppFixture>
{
    [Fact]
    public async Task TheUsbSearchFindsTheUsbLoggerAndAddsIt()
    {
        using var scope = app.Host.Services.CreateScope();
        var search = app.Get<SearchUsbViewModel>(scope);
        var found = new List<DeviceViewModel>();
        // The handler locks the list, since DeviceFound may be raised from more than one thread.
        search.DeviceFound += (_, device) => { lock (found) found.Add(device); };

        await search.StartSearch();
        var logger = Assert.Single(found); // the RF dongle on the same bus is no logger
        // FirmwareId is cast through ushort to FirmwareID for the support check.
        Assert.True(SearchUsbViewModel.IsFirmwareSupported((FirmwareID)(ushort)logger.FirmwareId));
        await search.AddDevice(logger);

        var devices = app.Get<DevicesViewModel>(scope);
        Assert.Equal(100010, Assert.Single(devices.Devices, d => d.Serial == 100010).Serial);
        Assert.NotNull(await logger.ReadMeasureData());
        // Removing the logger leaves the fixture's device list as it was before this test.
        await devices.RemoveDevice(logger);
    }

    [Fact]
    public async Task ARadioLoggerPairedOnThePairingTabShowsLiveValuesAndItsConfigurationUntilItIsRemoved()
    {
        using var scope = app.Host.Services.CreateScope();
        var devices = app.Get<DevicesViewModel>(scope);
        var rf = app.Get<IRmsRfDeviceController>(scope);
        var pairing = app.Get<PairRfDeviceViewModel>(scope);
        var paired = new TaskCompletionSource();
        // Completes once the status key reaches the paired step; TrySetResult ignores later
        // repeats.
        pairing.PropertyChanged += (_, _) => { if (pairing.StatusTextKey == "RfPairing.Step3Paired") paired.TrySetResult(); };

        await pairing.SetRespondPairing(true);
        await paired.Task.WaitAsync(TimeSpan.FromSeconds(20));
        var logger = Assert.Single(devices.Devices, d => d.Serial == 600001);
        Assert.False(pairing.SearchInProgress);
        // The paired radio logger must report exactly one value between 18 and 24.
        Assert.InRange(Assert.Single((await logger.ReadMeasureData())!.Values).Value, 18f, 24f);
        Assert.Equal(Status.Ok, await logger.ReadProperties());
        Assert.IsType<PropertiesData2_RfLogger>(Assert.Single(logger.Properties));
        // A nonzero radio address in the simulator shows the logger is paired there; after removal
        // it must read 0.
        Assert.NotEqual(0, app.Simulator.Usb!.RadioAddress(600001));

        var removed = new TaskCompletionSource<int>();
        // Subscribed before RemoveDevice so the removal event cannot be missed.
        rf.DeviceRemoved += (_, serial) => removed.TrySetResult(serial);
        await devices.RemoveDevice(logger);
        Assert.Equal(600001, await removed.Task.WaitAsync(TimeSpan.FromSeconds(20)));
        Assert.Equal(0, app.Simulator.Usb.RadioAddress(600001));
        Assert.Empty(rf.PairedDevices);
    }

    [Fact]
    public async Task ARadioDisplayInItsBootloaderGetsTheLoadedFirmwareTo100Percent()
    {
        using var scope = app.Host.Services.CreateScope();
        // 3000 random bytes given a valid header: the display's firmware id, version word 0x0105
        // (1<<8|5, as in the V1.5 file name) and the CRC-32 over everything after byte 8.
        var image = new byte[3000];
        Random.Shared.NextBytes(image);
        BinaryPrimitives.WriteUInt16LittleEndian(image, (ushort)FirmwareID.Log_T30_L_DISPLAY);
        BinaryPrimitives.WriteUInt16LittleEndian(image.AsSpan(2), 0x0105);
        BinaryPrimitives.WriteUInt32LittleEndian(image.AsSpan(4), Crc32.HashToUInt32(image.AsSpan(8)));
        // FilePicker is the restore view model's platform service, so LoadFile receives this image
        // under the given name.
        var restore = new RestoreRfFirmwareViewModel(app.Get<IRmsRfDeviceController>(scope), FilePicker.Create("RMS-D_ID12_V1.5.bin", image));
        var ended = new TaskCompletionSource();
        // Completes when an update for the display firmware has ended at 100 percent.
        restore.PropertyChanged += (_, _) => { if (restore.RunningUpdates.Any(u => u is { IsEnded: true, ProgressPercent: 100, FirmwareId: FirmwareID.Log_T30_L_DISPLAY })) ended.TrySetResult(); };

        await restore.InitRestoreMode();
        Assert.True(await restore.LoadFile());
        await ended.Task.WaitAsync(TimeSpan.FromSeconds(20));
        await restore.ExitRestoreMode();
    }

    /// <summary>The platform service with a file picker that picks the given file (the browser's part).</summary>
    public class FilePicker : DispatchProxy
    {
        private (string?, byte[]?) _file;

        public static IDevicePlatformService Create(string name, byte[] data)
        {
            // DispatchProxy.Create returns an instance of a generated type derived from
            // FilePicker, so the cast reaches _file.
            var service = DispatchProxy.Create<IDevicePlatformService, FilePicker>();
            ((FilePicker)(object)service)._file = (name, data);
            return service;
        }

        /// <summary>
        /// Any call other than OpenFile throws NotSupportedException naming the method, so the test
        /// fails if the view model uses more of the service.
        /// </summary>
        protected override object? Invoke(MethodInfo? method, object?[]? args) =>
            method!.Name == nameof(IDevicePlatformService.OpenFile) ? Task.FromResult(_file) : throw new NotSupportedException(method.Name);
    }
}
