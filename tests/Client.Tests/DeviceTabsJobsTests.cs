/*
 * Runs the jobs behind a device page's tabs through the app's view models against simulated
 * devices: device manager, firmware update, live chart, CSV export, properties, log file and
 * adjustment. Each test opens a DI scope on the app host. Most add the simulated Wi-Fi logger
 * (serial 2800001) through AddWifiLogger, and some start their own Simulator with a single device
 * on a loopback address. The nested Browser replaces the browser service and records saved files
 * by name, and With and Platform build view models whose platform service goes through it. Dialogs
 * are answered by handlers hooked onto IDialogService before the call that opens them.
 */
using System.Buffers.Binary;
using System.IO.Hashing;
using System.Runtime.CompilerServices;
using System.Text;
using Brasatra.RMS.App.Client.Dialog;
using Brasatra.RMS.App.Client.Interfaces.Tools.FileCache;
using Brasatra.RMS.App.Client.Tools.Firmware;
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.Adjust;
using Brasatra.RMS.App.Client.ViewModel.Device.DeviceManager;
using Brasatra.RMS.App.Client.ViewModel.Device.Logfile;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureChart;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Client.ViewModel.Device.Properties;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;
using Brasatra.RMS.App.Lib.BrowserService.Interfaces;
using Brasatra.RMS.App.Lib.DevicePlatformService.Extensions;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.App.StandIn.Host;
using DeviceSimulator;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.SensorData;
using wDevicePortable.Driver.WifiConfiguration;

namespace Client.Tests;

/// <summary>The jobs of a device's page tabs, run through their view models against the simulated Wi-Fi logger.</summary>
public class DeviceTabsJobsTests(AppFixture app) : IClassFixture<AppFixture>
{
    [Fact]
    public async Task TheDeviceManagerPollsTheLoggersValuesAndLimitsAndResetsIt()
    {
        using var scope = app.Host.Services.CreateScope();
        var device = await AddWifiLogger(scope);
        await using var manager = app.Get<DeviceManagerViewModel>(scope);
        manager.Init();
        // Polls up to five seconds until the manager's polling has stored a value for the device.
        for (var i = 0; i < 50 && device.Values.Count == 0; i++)
            await Task.Delay(100);

        Assert.Equal(MeasurePointType.Temperature, Assert.Single(device.Values).Type);
        // Both limit strings and the connected SSID must match what the simulated logger is
        // configured with.
        Assert.Equal(("5 / 30", "0 / 35", "Office"), (device.GetRmsLimitString(0, MeasurePointType.Temperature), device.GetRmsLimitString(1, MeasurePointType.Temperature), device.ConnectedWifiSsid));
        // Hooked before ResetDevice so the question that call opens is answered with yes.
        Confirm(app.Get<IDialogService>(scope));
        Assert.Equal(true, (await manager.ResetDevice(device)).Success);
    }

    [Fact]
    public async Task TheDeviceManagerSwitchesAnOutput()
    {
        using var scope = app.Host.Services.CreateScope();
        var output = new DeviceConfig { Name = "RMS-DO-L-R", FirmwareId = FirmwareID.DO_L_R, DeviceType = DeviceType.RMS_L_DO, Serial = 150001, Address = AppFixture.Loopback(), Channels = [MeasurePointType.DigitalOutAlarmSum] };
        await using var simulator = Simulator.Start(new SimulatorConfig { UdpPort = 0, Devices = [output] });
        var search = app.Get<SearchNetworkViewModel>(scope);
        DeviceViewModel? device = null;
        search.DeviceFound += (_, found) => device = found;
        // The device is only found, not added; SwitchValue works on the view model the search
        // produced.
        await search.StartSearch(output.Address);
        await using var manager = app.Get<DeviceManagerViewModel>(scope);

        Assert.Equal(true, (await manager.SwitchValue(device!, 0)).Success);
        // Reading channel 0 back as 1 shows the switch reached the simulated output.
        Assert.Equal(1, (await device!.ReadMeasureData())!.Values[0].Value);
    }

    [Fact]
    public async Task TheFirmwareFromTheServerIsInstalled()
    {
        using var scope = app.Host.Services.CreateScope();
        var cache = app.Get<IFileCache>(scope);
        // Waits up to ten seconds for the background firmware download, since the update dialog
        // offers the cached file.
        for (var i = 0; i < 100 && !cache.FileExists(Path.Combine("RMS-APP", "FIRMWARE", "RMS-LOG-W-T10-D_ID28_V1.5.bin")); i++)
            await Task.Delay(100);
        var device = await AddWifiLogger(scope);
        await using var manager = app.Get<DeviceManagerViewModel>(scope);
        manager.Init();
        // Registered before the dialog opens; the handler clicks OK once the dialog has set
        // OnOkClick.
        PressUpdate(app.Get<IDialogService>(scope));

        Assert.Equal<(bool?, string?)>((true, null), await manager.ShowFirmwareUpdateDialog(device));
        // The serial check after the update shows the logger answers again, and the version it
        // reports is the installed one.
        Assert.True(await device.CheckDeviceSerial());
        Assert.Equal("V1.5", device.FirmwareVersionString);
    }

    [Fact]
    public async Task ALocalFirmwareFileForAnotherDeviceIsRefusedAndTheLoggersOwnIsInstalled()
    {
        using var scope = app.Host.Services.CreateScope();
        var device = await AddWifiLogger(scope);
        // The first file carries file id 1, while the Wi-Fi logger's firmware id is 28.
        var browser = new Browser { FileToOpen = ("RMS-LOG-L_ID1_V9.9.bin", Image(1, 9, 9)) };
        await using var manager = With<DeviceManagerViewModel>(scope, browser);
        manager.Init();

        // No dialog handler is hooked for this first call, which must fail on the file id.
        Assert.Equal<(bool?, string?)>((false, "Firmware file could not be read. Invalid file id: 1"), await manager.ShowFirmwareUpdateDialogFromLocalFile(device));
        // The second file carries the logger's own id 28 and version 9.9, which must be installed.
        browser.FileToOpen = ("RMS-LOG-W-T10-D_ID28_V9.9.bin", Image(28, 9, 9));
        PressUpdate(app.Get<IDialogService>(scope));
        Assert.Equal<(bool?, string?)>((true, null), await manager.ShowFirmwareUpdateDialogFromLocalFile(device));
        Assert.True(await device.CheckDeviceSerial());
        Assert.Equal("V9.9", device.FirmwareVersionString);
    }

    [Fact]
    public async Task TheLiveChartsValuesAreExportedAsCsv()
    {
        using var scope = app.Host.Services.CreateScope();
        await AddWifiLogger(scope);
        // The chart runs for half a second to collect values and is disposed before the export.
        await using (var chart = app.Get<MeasureChartViewModel>(scope))
        {
            await chart.Start();
            await Task.Delay(500);
        }
        var browser = new Browser();

        // The export class is internal to the app (its InternalsVisibleTo names the maker's test assembly).
        var export = ActivatorUtilities.CreateInstance(scope.ServiceProvider, typeof(DevicesViewModel).Assembly.GetType("Brasatra.RMS.App.Client.Tools.DataExport.DevicesMeasureHistoryCsvExport")!, Platform(browser));
        // The export is called by reflection with the serial whose history it writes, and returns
        // a (bool, string) task.
        Assert.Equal((true, "Logfile saved to: 2800001.csv"), await (Task<(bool, string)>)export.GetType().GetMethod("ExportCsv")!.Invoke(export, [2800001])!);
        var history = await app.Get<DevicesMeasureHistoryViewModel>(scope).GetHistory(2800001);
        var lines = Lines(browser.Saved["2800001.csv"]);
        // Only the first 16 characters of each line are compared, so the header row is checked
        // just by its start.
        Assert.Equal(["sep=;", "Date;Temperature"], lines[..2].Select(l => l[..Math.Min(l.Length, 16)]));
        // Every line after the two header lines is one history value, so the data rows must equal
        // the history's count.
        Assert.Equal(history!.Values[0].Data.Count, lines.Length - 2);
    }

    [Fact]
    public async Task TheLiveChartWithNoDeviceSelectedShowsTheHistoryOfSerialZeroWithoutLimits()
    {
        using var scope = app.Host.Services.CreateScope();
        // A logger with serial 0 on its own simulator, found but never added.
        var unnumbered = new DeviceConfig { Name = "RMS-LOG-L", FirmwareId = FirmwareID.Log_L, DeviceType = DeviceType.RMS_L, Serial = 0, Address = AppFixture.Loopback(), Channels = [MeasurePointType.Temperature] };
        await using var simulator = Simulator.Start(new SimulatorConfig { UdpPort = 0, Devices = [unnumbered] });
        var search = app.Get<SearchNetworkViewModel>(scope);
        DeviceViewModel? device = null;
        search.DeviceFound += (_, found) => device = found;
        await search.StartSearch(unnumbered.Address);
        Assert.NotNull(await device!.ReadMeasureData());
        // Called without a serial, so the chart runs with no device selected.
        await app.Get<DevicesViewModel>(scope).SelectDevicesBySerial();
        await using var chart = app.Get<MeasureChartViewModel>(scope);

        var options = await chart.GetLineChartOptions();
        // Expected: one line for the serial-0 history filled by the read above, and no alarm zone
        // button because no limits apply.
        Assert.Single(options.Lines);
        Assert.False(options.ShowAlarmZonesToolboxButton);
    }

    [Fact]
    public async Task WritingTheConfigurationKeepsTheWifiListAndTheNtcCurveIsWritten()
    {
        using var scope = app.Host.Services.CreateScope();
        var info = app.Get<DeviceInfoFile>(scope);
        // Waits until the downloaded device info holds sensor data, since the test then picks the
        // single sensor data file.
        for (var i = 0; i < 100 && !info.Devices.Any(d => d.SensorData.Length > 0); i++)
            await Task.Delay(100);
        await AddWifiLogger(scope);
        var properties = app.Get<PropertiesViewModel>(scope);
        properties.Init();
        // Read comes first so that Write sends the logger's own configuration back, Wi-Fi list
        // included.
        Assert.Equal((true, ""), await properties.Read());
        properties.SelectedSensorDataFile = properties.SensorDataFiles.Single();

        Assert.Equal((true, ""), await properties.Write());
        Assert.Equal((true, ""), await properties.WriteSensorData());
        // A fresh search gives a new view model, so the checks read from the logger rather than
        // from the one written through.
        var fresh = await Find(scope, app.WifiLogger);
        var (_, wifi) = await fresh.Read(new WifiConnectionData_WifiLogger { Index = 0 });
        var (_, curve) = await fresh.Read(fresh.CreateSpecific<NtcCurveSensorData>()!);
        Assert.Equal(("Office", "NTC 10k B3950", 5), (wifi.SSID, curve.Name, curve.Entries.Length));
    }

    [Fact]
    public async Task TheLogIsReadExportedWithItsAuditTrailAndDeleted()
    {
        using var scope = app.Host.Services.CreateScope();
        await AddWifiLogger(scope);
        var browser = new Browser();
        var log = With<LogfileViewModel>(scope, browser);

        await log.Read();
        Assert.Equal((true, "Logfile saved to: 2800001.csv"), await log.SaveFile());
        // Expects a day's worth of minute values after the two header lines: 1440 to 1442 data
        // lines.
        Assert.InRange(Lines(browser.Saved["2800001.csv"]).Length - 2, 24 * 60, 24 * 60 + 2);
        await log.ReadAuditTrail();
        // ReadAuditTrail saves DeviceAuditTrail.csv through the same Browser, and the file must
        // contain a PowerOn entry.
        Assert.Contains("PowerOn", Encoding.Latin1.GetString(browser.Saved["DeviceAuditTrail.csv"]));
        // Answers the deletion question with yes before DeleteLogData opens it.
        Confirm(app.Get<IDialogService>(scope));
        Assert.True((await log.DeleteLogData()).success);
        await log.Read();
        // Reading again after the deletion must find no data.
        Assert.True(log.NoDataAvailable);
    }

    [Fact]
    public async Task AcquiredPointsAreDeletedOneAndAllAndTheUserAdjustmentIsReset()
    {
        using var scope = app.Host.Services.CreateScope();
        var device = await AddWifiLogger(scope);
        await device.ReadMeasureData();
        await using var adjust = app.Get<AdjustViewModel>(scope);
        await adjust.Start();
        // Two points are acquired, with references 20 and 22, so the acquired counts below run 2,
        // then 1, then 0.
        foreach (var reference in new[] { "20", "22" })
        {
            adjust.Reference = reference;
            Assert.True((await adjust.Acquire()).ok);
        }

        Assert.True((await adjust.DeleteLastAcquired()).ok);
        Assert.StartsWith("1/", adjust.SelectedMeasurepoint!.AcquiredInfo);
        Assert.True((await adjust.DeleteAllAcquired()).ok);
        Assert.StartsWith("0/", adjust.SelectedMeasurepoint.AcquiredInfo);
        Assert.True((await adjust.ResetAdjust()).ok);
        // After ResetAdjust the test expects a user adjust count of 255.
        Assert.Equal<int>(255, (await device.ReadAdjustInfo(0, MeasurePointType.Temperature)).adjustInfo.UserAdjustCount);
    }

    [Fact]
    public async Task AConverterFoundOnTheLanIsAddedAsAWebGuiDevice()
    {
        using var scope = app.Host.Services.CreateScope();
        var converter = new DeviceConfig { Name = "RMS-CONVERTER", DeviceType = DeviceType.TagoRmsBridge, Serial = 900001, Address = AppFixture.Loopback() };
        // The scan sends to the discovery port the fixture chose for the app.
        await using var simulator = Simulator.Start(new SimulatorConfig { UdpPort = int.Parse(Environment.GetEnvironmentVariable("WDEVICE_UDP_PORT")!), Devices = [converter] });
        var search = app.Get<SearchNetworkViewModel>(scope);
        DeviceViewModel? found = null;
        search.DeviceFound += (_, device) => found = device;

        // Without an address StartSearch scans the network, unlike the other searches in these
        // tests, which ask one address.
        await search.StartSearch();
        await search.AddDevice(found!);
        var added = app.Get<DevicesViewModel>(scope).Devices.Single(d => d.Serial == 900001);
        // The converter must be added by name and address as a web GUI device, and must answer a
        // serial check.
        Assert.Equal(("RMS-CONVERTER", true, converter.Address), (added.Name, added.IsWebGui, added.Address));
        Assert.True(await added.CheckDeviceSerial());
    }

    /// <summary>The browser side of the app (file picker, downloads).</summary>
    private sealed class Browser : IBrowserService
    {
        /// <summary>
        /// What OpenFile hands back; tests set it before each pick.
        /// </summary>
        public (string?, byte[]?) FileToOpen { get; set; }
        public Dictionary<string, byte[]> Saved { get; } = [];
        public Task OpenUrl(string url, string target) => Task.CompletedTask;
        public Task LockUnlockUI(bool @lock) => Task.CompletedTask;
        public Task<(string? fileName, byte[]? content)> OpenFile(ICollection<string>? acceptTypes) => Task.FromResult(FileToOpen);

        /// <summary>
        /// Copies the whole stream into Saved under its file name, so a second save of the same
        /// name replaces the first.
        /// </summary>
        public async Task<(bool? success, string? path, string? message)> SaveFile(string fileName, Stream content)
        {
            using var copy = new MemoryStream();
            await content.CopyToAsync(copy);
            Saved[fileName] = copy.ToArray();
            // Same tuple shape as the real service returns after a call without error.
            return (null, fileName, null);
        }
    }

    /// <summary>A view model of the app with the platform service working through the given browser.</summary>
    private static T With<T>(IServiceScope scope, Browser browser) => ActivatorUtilities.CreateInstance<T>(scope.ServiceProvider, Platform(browser));

    /// <summary>The platform service as the host registers it, over the given browser.</summary>
    private static IDevicePlatformService Platform(Browser browser)
    {
        // The given Browser is the IBrowserService the platform service resolves.
        var services = new ServiceCollection().AddSingleton<IBrowserService>(browser);
        services.AddPlatformService();
        WindowsPlatformStandIn.Register(services);
        return services.BuildServiceProvider().GetRequiredService<IDevicePlatformService>();
    }

    /// <summary>The user answers the next question dialog with yes.</summary>
    private static void Confirm(IDialogService dialogs) => dialogs.DialogInstanceAddedAsync += dialog =>
    {
        // Dismisses whatever dialog is added next with a yes result; the handler is never removed,
        // so it answers later dialogs in the scope too.
        dialog.Dismiss(DialogResult.Ok(new TextDialogWithHideOption.TextDialogWithHideResult { ButtonYesClicked = true }));
        return Task.CompletedTask;
    };

    /// <summary>The user presses OK in the firmware update dialog.</summary>
    private static void PressUpdate(IDialogService dialogs) => dialogs.DialogInstanceAddedAsync += dialog =>
    {
        // An uninitialized UpdateFirmwareDialog, so no constructor runs; InjectDialog attaches it
        // to the dialog reference.
        var update = (UpdateFirmwareDialog)RuntimeHelpers.GetUninitializedObject(typeof(UpdateFirmwareDialog));
        dialog.InjectDialog(update);
        // Polls every 10 ms on another thread until the app sets OnOkClick, then presses OK.
        _ = Task.Run(async () =>
        {
            while (update.OnOkClick == null) await Task.Delay(10);
            update.OnOkClick();
        });
        return Task.CompletedTask;
    };

    /// <summary>A firmware image as the cloud stand-in builds it (stubs/Cloud/Program.cs).</summary>
    private static byte[] Image(int id, int major, int minor)
    {
        // 8 header bytes, then 256 zero bytes: the id at 0, version major<<8|minor at 2 and the
        // CRC-32 of the body at 4, all little-endian; version 9.9 gives 9<<8|9 = 0x0909.
        var image = new byte[8 + 256];
        BinaryPrimitives.WriteUInt16LittleEndian(image, (ushort)id);
        BinaryPrimitives.WriteUInt16LittleEndian(image.AsSpan(2), (ushort)(major << 8 | minor));
        BinaryPrimitives.WriteUInt32LittleEndian(image.AsSpan(4), Crc32.HashToUInt32(image.AsSpan(8)));
        return image;
    }

    /// <summary>
    /// Decodes as Latin-1 and splits on newlines, dropping empty lines and trimming, so \r\n
    /// endings leave no trailing \r.
    /// </summary>
    private static string[] Lines(byte[] csv) => Encoding.Latin1.GetString(csv).Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    private async Task<DeviceViewModel> Find(IServiceScope scope, DeviceConfig config)
    {
        var search = app.Get<SearchNetworkViewModel>(scope);
        DeviceViewModel? found = null;
        search.DeviceFound += (_, device) => found = device;
        // DeviceFound fires during StartSearch, so found is set once the await returns; the !
        // expects the device to have answered.
        await search.StartSearch(app.AddressOf(config));
        return found!;
    }

    /// <summary>The Wi-Fi logger found at its address, added and selected as on the search page.</summary>
    private async Task<DeviceViewModel> AddWifiLogger(IServiceScope scope)
    {
        await app.Get<SearchNetworkViewModel>(scope).AddDevice(await Find(scope, app.WifiLogger));
        var devices = app.Get<DevicesViewModel>(scope);
        // 2800001 is the simulated Wi-Fi logger's serial.
        await devices.SelectDevicesBySerial(2800001);
        return devices.SingleSelectedDevice!;
    }
}
