/*
 * Runs the search-and-save path against the fixture's LAN logger (serial 100001). The first test
 * saves the device, then builds a second devices list from the same configuration store to show
 * the device survives a reload. The second test finds the same device twice and checks that adding
 * it again swaps the newer view model into both the list and the selection.
 */
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;
using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace Client.Tests;

public class DevicesTests(AppFixture app) : IClassFixture<AppFixture>
{
    [Fact]
    public async Task ADeviceFoundOnTheLanIsSavedAndComesBackAfterAReload()
    {
        using var scope = app.Host.Services.CreateScope();
        var search = app.Get<SearchNetworkViewModel>(scope);
        var found = new List<DeviceViewModel>();
        search.DeviceFound += (_, device) => found.Add(device);

        await search.StartSearch(app.AddressOf(app.LanLogger));
        await search.AddDevice(Assert.Single(found));

        // Load builds a fresh DevicesViewModel from the configuration store. It is not the scoped
        // instance the search added to, so the device can only come from what was saved.
        var reloaded = DevicesViewModel.Load(app.Get<IConfigurationStore>(scope), app.Get<IDeviceDriverFactory>(scope),
            app.Get<IRmsRfDeviceController>(scope), app.Get<DevicesMeasureHistoryViewModel>(scope));
        var device = Assert.Single(reloaded.Devices, d => d.Serial == 100001);
        Assert.Equal("RMS-LOG-L", device.Name);
        // The reloaded entry reaches the simulated device again and reads back the same serial.
        Assert.True(await device.CheckDeviceSerial());
    }

    [Fact]
    public async Task ADeviceFoundAgainWhileSelectedReplacesItInTheSelection()
    {
        using var scope = app.Host.Services.CreateScope();
        var search = app.Get<SearchNetworkViewModel>(scope);
        var found = new List<DeviceViewModel>();
        search.DeviceFound += (_, device) => found.Add(device);
        var devices = app.Get<DevicesViewModel>(scope);

        await search.StartSearch(app.AddressOf(app.LanLogger));
        // The handler stays subscribed, so the second search appends to the same list: found[0] is
        // from the first search and found[1] from the second, both for serial 100001.
        await search.AddDevice(found[0]);
        await devices.SelectDevicesBySerial(100001);
        await search.StartSearch(app.AddressOf(app.LanLogger));
        await search.AddDevice(found[1]);

        // Assert.Same compares references, so the old view model must be gone from both the
        // selection and the list, not just matched by serial.
        Assert.Same(found[1], devices.SingleSelectedDevice);
        Assert.Same(found[1], devices.Devices.Single(d => d.Serial == 100001));
    }
}
