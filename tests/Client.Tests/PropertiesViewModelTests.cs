/*
 * Reads the properties of the selected LAN logger through PropertiesViewModel and checks that they
 * survive a JSON round trip. It then changes AuditTrailLevel and writes it. A second search gives
 * a new driver, and reading through it shows whether the device really stored the value.
 */
using System.Text.Json;
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.Properties;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;
using Brasatra.RMS.App.Client.ViewModel.Properties;
using Microsoft.Extensions.DependencyInjection;
using wDevicePortable.Driver.Properties;
using ModbusStatus = wDevicePortable.PortDriver.RoModbusProtocoll.Status;

namespace Client.Tests;

public class PropertiesViewModelTests(AppFixture app) : IClassFixture<AppFixture>
{
    [Fact]
    public async Task AChangedPropertyIsWrittenToTheSelectedDevice()
    {
        using var scope = app.Host.Services.CreateScope();
        var search = app.Get<SearchNetworkViewModel>(scope);
        var found = new List<DeviceViewModel>();
        search.DeviceFound += (_, device) => found.Add(device);
        await search.StartSearch(app.AddressOf(app.LanLogger));
        await search.AddDevice(found[0]);
        await app.Get<DevicesViewModel>(scope).SelectDevicesBySerial(100001);
        var properties = app.Get<PropertiesViewModel>(scope);

        // Read and Write report a (success, message) pair; success comes with an empty message.
        Assert.Equal((true, ""), await properties.Read());
        // As JSON the properties keep their stored form, the value.
        var json = JsonSerializer.Deserialize<List<PropertyViewData>>(JsonSerializer.Serialize(properties.Properties))!;
        Assert.Equal(properties.Properties.Select(p => (p.PropertyName, p.Value)), json.Select(p => (p.PropertyName, p.Value)));
        // The edit goes in as the text "2"; on the device it comes back as the integer 2.
        properties.Properties.Single(p => p.PropertyName == "AuditTrailLevel").Value = "2";
        Assert.Equal((true, ""), await properties.Write());

        // A fresh read through a newly found driver: the selected one would read back into the very objects just written.
        await search.StartSearch(app.AddressOf(app.LanLogger));
        // found[1] is the view model from the second search, with a driver of its own.
        Assert.Equal(ModbusStatus.Ok, await found[1].ReadProperties());
        Assert.Equal(2, Assert.IsType<PropertiesData_LanLogger>(found[1].Properties[0]).AuditTrailLevel);
    }
}
