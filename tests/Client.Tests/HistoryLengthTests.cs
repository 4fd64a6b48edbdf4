/*
 * Checks that the measure history trims values older than the length set in SettingsData. With a
 * 5-minute setting, a value from 10 minutes ago and a current one are added for the LAN logger,
 * and only the current one must remain. The logger is found by a search at its address but never
 * added.
 */
using Brasatra.RMS.App.Client.Model;
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;
using Microsoft.Extensions.DependencyInjection;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Measurement;

namespace Client.Tests;

public class HistoryLengthTests(AppFixture app) : IClassFixture<AppFixture>
{
    [Fact]
    public async Task TheMeasureHistoryKeepsOnlyTheSetLength()
    {
        using var scope = app.Host.Services.CreateScope();
        var search = app.Get<SearchNetworkViewModel>(scope);
        DeviceViewModel? device = null;
        search.DeviceFound += (_, found) => device = found;
        await search.StartSearch(app.AddressOf(app.LanLogger));
        // Set after the search and before any value is added, so the trim works with five minutes.
        app.Get<SettingsData>(scope).KeepHistoryDuration = ClientEnums.KeepHistoryDuration.Min5;
        var history = app.Get<DevicesMeasureHistoryViewModel>(scope);
        MeasurementData At(DateTime time) => new() { MeasureTime = time, Values = [new() { Value = 20, ValueType = MeasurePointType.Temperature }] };

        await history.AddMeasureData(device!, At(DateTime.UtcNow.AddMinutes(-10)), false);
        await history.AddMeasureData(device!, At(DateTime.UtcNow), false);

        // The history is read by serial 100001, the LAN logger's, and must hold one entry from
        // within the last minute.
        var entry = Assert.Single((await history.GetHistory(100001))!.Values[0].Data);
        Assert.True(entry.TimeStampUtc > DateTime.UtcNow.AddMinutes(-1));
    }
}
