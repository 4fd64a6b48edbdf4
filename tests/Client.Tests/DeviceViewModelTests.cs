/*
 * Checks that a device found on the LAN records its reads in the shared measure history, and that
 * once its simulator stops answering it goes offline once and the history gets a gap. The device
 * has its own simulator with serial 100002, so stopping it leaves the fixture's devices running.
 */
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;
using DeviceSimulator;
using Microsoft.Extensions.DependencyInjection;
using wDevicePortable.Driver.Enums;

namespace Client.Tests;

public class DeviceViewModelTests(AppFixture app) : IClassFixture<AppFixture>
{
    [Fact]
    public async Task AReadGoesIntoTheHistoryAndADeviceThatStopsAnsweringGoesOfflineWithAGap()
    {
        using var scope = app.Host.Services.CreateScope();
        var config = new DeviceConfig { Name = "RMS-LOG-L", FirmwareId = FirmwareID.Log_L, DeviceType = DeviceType.RMS_L, Serial = 100002, Address = AppFixture.Loopback() };
        var simulator = Simulator.Start(new SimulatorConfig { UdpPort = 0, Devices = [config] });
        var search = app.Get<SearchNetworkViewModel>(scope);
        DeviceViewModel? device = null;
        // The search raises DeviceFound for the device at the given address, and the handler keeps
        // that view model.
        search.DeviceFound += (_, found) => device = found;
        await search.StartSearch(config.Address);

        var data = await device!.ReadMeasureData();
        // Disposing the simulator makes the next read get no answer.
        await simulator.DisposeAsync();
        var changes = 0;
        // Subscribing only after the good read means the counter sees just the switch to offline.
        device.OnlineChanged += (_, _) => changes++;
        Assert.Null(await device.ReadMeasureData());

        Assert.False(device.IsOnline);
        Assert.Equal(1, changes);
        var history = await app.Get<DevicesMeasureHistoryViewModel>(scope).GetHistory(100002);
        // The gap is stored as NaN, so the history holds the read value followed by NaN.
        Assert.Equal([data!.Values[0].Value, float.NaN], history!.Values[0].Data.Select(e => e.Value));
    }
}
