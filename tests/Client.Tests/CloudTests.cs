/*
 * Tests the app's cloud work end to end against a cloud host that the fixture runs, asserting on
 * both the app's view models and what the cloud recorded (tokens, devices, mails, firmware). Each
 * test opens its own DI scope on the app host and resolves view models from it. The Cloud property
 * reads the CloudState singleton from the cloud host's container, so assertions see what the app's
 * requests changed there. AddWifiLogger repeats the search page's steps to add and select the
 * simulated Wi-Fi logger. Downloads the app starts in the background are awaited by polling up to
 * 100 times at 100 ms.
 */
using System.Net;
using System.Net.Sockets;
using Brasatra.RMS.App.Client.Interfaces.Tools.FileCache;
using Brasatra.RMS.App.Client.Tools.Firmware;
using Brasatra.RMS.App.Client.Tools.Support;
using Brasatra.RMS.App.Client.ViewModel.Connection;
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.DeviceManager;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;
using Brasatra.RMS.App.Client.ViewModel.Extras;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using MudBlazor;
using wDevicePortable.Driver.Properties;
using Res = Brasatra.RMS.App.Lib.Resources.App;

namespace Client.Tests;

/// <summary>The app's RMS cloud jobs against the cloud stand-in (stubs/Cloud).</summary>
public class CloudTests(AppFixture app) : IClassFixture<AppFixture>
{
    /// <summary>
    /// Resolved on each access, but as a singleton it is the same state for the whole class
    /// fixture, so counts like Cloud.Devices cover every test sharing it.
    /// </summary>
    private global::Cloud.CloudState Cloud => app.Cloud.Services.GetRequiredService<global::Cloud.CloudState>();

    [Fact]
    public async Task ACustomServerAddedOnTheSetupPageIsReachedAndLoggedIntoAndAWrongPasswordIsReported()
    {
        using var scope = app.Host.Services.CreateScope();
        var setup = app.Get<RmsSetupViewModel>(scope);
        await setup.LoadConfiguration();
        setup.AddRms();
        // AddRms appends a configuration, so [^1] picks the one just added.
        var rms = setup.RmsConfigurations[^1];
        (rms.Name, rms.IsCloud, rms.RmsUserUrl) = ("Stand-in", false, $"{app.CloudUrl}/rms");
        rms.SetDefaultDeviceService();
        (rms.RmsCompany, rms.RmsUserName, rms.RmsPassword) = ("Demo", "admin", "wrong");
        var tester = app.Get<RmsConnectionTester>(scope);

        // The first attempt uses the wrong password, so the tester must stay disconnected and
        // report the error text with Error severity.
        await tester.TestRmsConnection(rms);
        Assert.False(tester.IsConnected);
        Assert.Equal((Severity.Error, "Wrong company, user name or password"), (tester.RmsConnectionSeverity, tester.RmsConnectionStatus));

        rms.RmsPassword = "secret";
        await tester.TestRmsConnection(rms);
        Assert.True(tester.IsConnected);
        Assert.Equal(Severity.Success, tester.RmsConnectionSeverity);
        // The API token the tester stored on the configuration must be one of the tokens the cloud
        // holds.
        Assert.Contains(rms.RmsApiToken, Cloud.Tokens.Keys);
        // Saving then reloading checks that RmsDeviceUrl, set by SetDefaultDeviceService to the
        // cloud URL plus /wService, survives persistence.
        await setup.SaveRmsConfiguration();
        await setup.LoadConfiguration();
        Assert.Equal($"{app.CloudUrl}/wService", Assert.Single(setup.RmsConfigurations, r => r.Name == "Stand-in").RmsDeviceUrl);
    }

    [Fact]
    public async Task PairingTheWifiLoggerWritesTheRmsAddressIntoItAndAddsItToTheGroupWithTheAlarmSchema()
    {
        using var scope = app.Host.Services.CreateScope();
        var device = await AddWifiLogger(scope);
        var pairing = app.Get<ConnectionViewModel>(scope);
        await pairing.Init();
        await pairing.SelectRms(new() { Name = "Stand-in", RmsUserUrl = $"{app.CloudUrl}/rms", RmsDeviceUrl = $"{app.CloudUrl}/wService", RmsCompany = "Demo", RmsUserName = "admin", RmsPassword = "secret" });
        Assert.True(pairing.RmsConnected, pairing.RmsPairingStatus);
        // The tree has one root whose children are groups; the group titled Cold room is chosen.
        pairing.SelectedGroup = pairing.TreeItems.Single().Value!.TreeItems.Single(g => g.Value!.Title == "Cold room").Value;
        pairing.MeasurePoints.Single().SelectedAlarmSchemaId = pairing.AlarmSchemas.Single(a => a.Name == "24/7 <SMS>").Id;

        await pairing.DoRmsPairing();

        Assert.Equal(Severity.Success, pairing.RmsPairingSeverity);
        // Exactly one device must exist in the cloud after pairing, and its id also ends the
        // status text as (DEV-id).
        var (id, added) = Assert.Single(Cloud.Devices);
        Assert.EndsWith($"(DEV-{id})", pairing.RmsPairingStatus);
        // Serial 2800001 is the simulated Wi-Fi logger; ids 3 and 12 are the cloud's ids for the
        // group and alarm schema chosen by name above.
        Assert.Equal((2800001, 3, 12), (added.Serial, added.GroupId, added.Measurepoints.Single().AlarmSchemaId));
        // Re-reading the properties from the device shows the service path was written into the
        // logger itself.
        await device.ReadProperties();
        Assert.Equal($"{app.CloudUrl}/wService/DeviceService", ((PropertiesData_WifiLogger)device.Properties[0]).WebServicePath);
    }

    [Fact]
    public async Task TheDeviceInfoFileAndTheFirmwareAreDownloadedAndOfferedAsUpdate()
    {
        using var scope = app.Host.Services.CreateScope();
        var info = app.Get<DeviceInfoFile>(scope);
        var fileCache = app.Get<IFileCache>(scope);
        var firmware = Path.Combine("RMS-APP", "FIRMWARE", "RMS-LOG-W-T10-D_ID28_V1.5.bin");
        // Waits up to ten seconds for both the cached firmware file and a device info entry whose
        // FileName starts with the cloud URL.
        for (var i = 0; i < 100 && !(fileCache.FileExists(firmware) && info.Devices.Any(d => d.FileName.StartsWith(app.CloudUrl))); i++)
            await Task.Delay(100);
        // ReadBytes(1000) reads at most 1000 bytes, so a shorter image is compared whole against
        // the cloud's image for firmware id 28.
        using (var cached = fileCache.OpenFile(firmware))
            Assert.Equal(app.Cloud.Services.GetRequiredService<global::Cloud.CloudData>().Firmware.Single(f => f.FirmwareId == 28).Image(), new BinaryReader(cached).ReadBytes(1000));

        var device = await AddWifiLogger(scope);
        await using var manager = app.Get<DeviceManagerViewModel>(scope);
        manager.Init();

        // After Init the manager must offer the cached file as a newer firmware, shown as V1.5.
        Assert.True(manager.HasNewFirmwareAvailable(device));
        Assert.Equal("V1.5", device.FirmwareUpdateInfo!.DisplayVersion);
    }

    [Fact]
    public async Task AFirmwareDownloadCutOffMidwayLeavesNoFileInTheCache()
    {
        using var scope = app.Host.Services.CreateScope();
        var fileCache = app.Get<IFileCache>(scope);
        var firmware = Path.Combine("RMS-APP", "FIRMWARE", "CUT-OFF_ID1_V1.0.bin");
        // A server whose connection drops after 10 of the 1000 bytes it announced.
        using var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        // Reads the request once, whatever it holds, then promises 1000 bytes and sends only 10
        // before the connection closes.
        var serving = Task.Run(async () =>
        {
            using var client = await server.AcceptTcpClientAsync();
            await client.GetStream().ReadAsync(new byte[4096]);
            await client.GetStream().WriteAsync("HTTP/1.1 200 OK\r\nContent-Length: 1000\r\n\r\n0123456789"u8.ToArray());
        });

        // The download must fail with an IOException or a subclass of it.
        await Assert.ThrowsAnyAsync<IOException>(() => fileCache.DownloadFileToCache($"http://{server.LocalEndpoint}/firmware.bin", firmware));
        await serving;
        // Nothing may remain under the target name after the failed download.
        Assert.False(fileCache.FileExists(firmware));
    }

    [Fact]
    public async Task TheSupportMailIsRefusedWithTheAppsEmptyLicenceAndSentWithALicenceTheTestSets()
    {
        using var scope = app.Host.Services.CreateScope();
        var settings = app.Get<SupportSettings>(scope);
        // Waits up to ten seconds until the settings point the notification center at the cloud
        // URL.
        for (var i = 0; i < 100 && settings.NotificationCenterUrl != app.CloudUrl; i++)
            await Task.Delay(100);
        // The app's own licence is empty, so the first request must be refused with the error
        // text.
        Assert.Equal("", settings.NotificationCenterLicense);
        var localizer = app.Get<IStringLocalizer<Res>>(scope);
        var support = app.Get<SupportViewModel>(scope);
        (support.SenderEmail, support.Message) = ("user@example.test", "The logger does not show up.");

        await support.RequestSupport();
        Assert.Equal(localizer["Support.Error"], support.StatusMessage);

        // The same licence is set in the cloud and in the app's settings, so the second request is
        // accepted.
        Cloud.Licence = settings.NotificationCenterLicense = "licence-set-by-the-test";
        await support.RequestSupport();
        Assert.Equal(localizer["Support.Success"], support.StatusMessage);
        // The single mail must go only to the support receiver and carry the sender's email line
        // in its body.
        var mail = Assert.Single(Cloud.Mails);
        Assert.Equal(["support@rms-cloud.test"], mail.Receivers);
        Assert.Contains("Email: user@example.test", mail.Message);
    }

    /// <summary>The Wi-Fi logger found by the LAN search at its address, added and selected as on the search page.</summary>
    private async Task<DeviceViewModel> AddWifiLogger(IServiceScope scope)
    {
        var search = app.Get<SearchNetworkViewModel>(scope);
        DeviceViewModel? found = null;
        // DeviceFound is raised during StartSearch, so found is set once the await returns.
        search.DeviceFound += (_, device) => found = device;
        await search.StartSearch(app.AddressOf(app.WifiLogger));
        await search.AddDevice(found!);
        var devices = app.Get<DevicesViewModel>(scope);
        // Selecting by serial makes this the single selected device that the tests then use.
        await devices.SelectDevicesBySerial(found!.Serial);
        return devices.SingleSelectedDevice!;
    }
}
