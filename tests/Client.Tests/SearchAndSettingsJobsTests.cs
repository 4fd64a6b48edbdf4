/*
 * Runs the Wi-Fi, QR code and LAN search jobs, the saved settings and the Wi-Fi setup against two
 * more simulated Wi-Fi loggers. The JobDevices fixture starts them on the UDP port that
 * AppFixture's module initializer stored in WDEVICE_UDP_PORT, and it points RMS_SOFTAP_GATEWAY at
 * the first logger. Several tests save devices to the shared data folder. They then build a second
 * host from the same HostArgs to show what a restart reads back. The Found helper turns one
 * StartSearch call into a list of the devices it raised.
 */
using System.Globalization;
using Brasatra.RMS.App.Client.Tools.UnitConverter;
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.Connection;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;
using Brasatra.RMS.App.Client.ViewModel.Extras;
using Brasatra.RMS.App.Client.ViewModel.Extras.Settings;
using Brasatra.RMS.App.Lib.WifiManager.Interfaces;
using DeviceSimulator;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using wDevicePortable.Driver.Enums;
using AppTexts = Brasatra.RMS.App.Lib.Resources.App;
using StartPage = Brasatra.RMS.App.Client.Pages.Index;

namespace Client.Tests;

/// <summary>Two more Wi-Fi loggers on the discovery port the app sends to; the first is the soft-AP gateway.</summary>
public sealed class JobDevices : IAsyncLifetime
{
    /// <summary>
    /// The soft-AP SSID used below, RMS-LOG-W-T10-D-2900001, is this logger's name followed by its
    /// serial.
    /// </summary>
    public DeviceConfig ApLogger { get; } = new() { Name = "RMS-LOG-W-T10-D", FirmwareId = FirmwareID.CNV_LOG_W_T10_D, DeviceType = DeviceType.RMS_L_Logger, Serial = 2900001, Address = AppFixture.Loopback(), Channels = [MeasurePointType.TempFlex] };
    public DeviceConfig LanLogger { get; } = new() { Name = "RMS-LOG-W-T10-D", FirmwareId = FirmwareID.CNV_LOG_W_T10_D, DeviceType = DeviceType.RMS_L_Logger, Serial = 2900002, Address = AppFixture.Loopback() };
    public Simulator Simulator { get; private set; } = null!;

    public Task InitializeAsync()
    {
        // The port is parsed from the variable AppFixture set, so the app's discovery datagrams
        // reach these loggers. int.Parse throws if AppFixture's initializer has not run.
        Simulator = Simulator.Start(new SimulatorConfig { UdpPort = int.Parse(Environment.GetEnvironmentVariable("WDEVICE_UDP_PORT")!), Devices = [ApLogger, LanLogger] });
        Environment.SetEnvironmentVariable("RMS_SOFTAP_GATEWAY", ApLogger.Address);
        return Task.CompletedTask;
    }

    public async Task DisposeAsync()
    {
        // The variable is cleared before the simulator stops, so test classes that run later do
        // not see a gateway that no longer exists.
        Environment.SetEnvironmentVariable("RMS_SOFTAP_GATEWAY", null);
        await Simulator.DisposeAsync();
    }
}

public class SearchAndSettingsJobsTests(AppFixture app, JobDevices sim) : IClassFixture<AppFixture>, IClassFixture<JobDevices>
{
    private static async Task<List<DeviceViewModel>> Found(SearchNetworkViewModel search, string? address)
    {
        var found = new List<DeviceViewModel>();
        // Each add takes a lock on the list, so concurrent DeviceFound raises cannot corrupt it.
        // Each call adds another handler to the same search, so lists from earlier calls keep
        // growing.
        search.DeviceFound += (_, d) => { lock (found) found.Add(d); };
        await search.StartSearch(address);
        return found;
    }

    [Fact]
    public async Task DiscoveryFindsTheLoggersAndAWrittenNetworkConfigMovesOne()
    {
        using var scope = app.Host.Services.CreateScope();
        var search = app.Get<SearchNetworkViewModel>(scope);
        // With a null address the search has no single target; it must still turn up both job
        // loggers.
        var found = await Found(search, null);
        Assert.Contains(found, d => d.Serial == 2900001);
        var lan = Assert.Single(found, d => d.Serial == 2900002);

        // What NetworkConfigUdpDialog's OK hands to ConfigNetwork: the answer with the typed fields.
        var moved = AppFixture.Loopback();
        // DHCP is switched off and a fixed IP set, as the network dialog would do, before the
        // changed answer is written back to the device.
        lan.UdpDiscoveryAnswer!.DHCP = false;
        lan.UdpDiscoveryAnswer.IP = wDevicePortable.Model.IPAddress.Parse(moved);
        wDevicePortable.Driver.UdpDiscovery.WriteConfig(lan.UdpDiscoveryAnswer, true);

        // The device takes the datagram in its own time, as after the dialog's OK.
        for (var i = 0; i < 100 && sim.Simulator.Devices.Single(d => d.Config == sim.LanLogger).Address != moved; i++)
            await Task.Delay(50);
        // Only the moved logger (2900002) may answer at the new address.
        Assert.Equal(2900002, Assert.Single(await Found(search, moved)).Serial);
    }

    [Fact]
    public async Task AWrongAddressFindsNothing()
    {
        using var scope = app.Host.Services.CreateScope();
        // A fresh random loopback address has no simulated device behind it, so the search must
        // raise nothing.
        Assert.Empty(await Found(app.Get<SearchNetworkViewModel>(scope), AppFixture.Loopback()));
    }

    [Fact]
    public async Task TheWifiScanFindsTheLoggersAccessPointWhichIsJoinedIdentifiedAndAdded()
    {
        await using var scope = app.Host.Services.CreateAsyncScope();
        // The configuration value is set per test and lists the soft-AP SSID of logger 2900001 and
        // "Office".
        app.Get<IConfiguration>(scope)["Wifi:Networks"] = "RMS-LOG-W-T10-D-2900001,Office";
        var search = app.Get<SearchWifiViewModel>(scope);
        var found = new List<DeviceViewModel>();
        search.DeviceFound += (_, d) => { lock (found) found.Add(d); };

        await search.StartSearch(new SearchWifiParameter());
        // Of the devices found, only the logger reached through its access point carries soft-AP
        // settings.
        var device = Assert.Single(found, d => d.UseSoftApSettings != null);
        Assert.Equal(("RMS-LOG-W-T10-D-2900001", 2900001), (device.UseSoftApSettings!.Ssid, device.Serial));

        var indicator = app.Get<ConnectionIndicatorViewModel>(scope);
        // The indicator must join the logger's access point before the serial check.
        // suppressDialog keeps the connect from opening a dialog.
        await indicator.SetSoftApSettings(device.UseSoftApSettings);
        await indicator.Connect(suppressDialog: true);
        Assert.True(indicator.IsConnectedToSoftApSsid);
        Assert.True(await device.CheckDeviceSerial());
        Assert.Equal("V1.0", device.FirmwareVersionString);

        await search.AddDevice(device);
        Assert.Contains(app.Get<DevicesViewModel>(scope).Devices, d => d.Serial == 2900001 && d.UseSoftApSettings != null);
    }

    [Fact]
    public async Task TheQrCodeScanFindsTheDeviceTheCameraReads()
    {
        using var scope = app.Host.Services.CreateScope();
        // The camera text has spaces around it, yet the SSID found is the bare name, and the
        // address is the AP logger's.
        app.Get<IConfiguration>(scope)["Camera:Text"] = " RMS-LOG-W-T10-D-2900001 ";
        var search = app.Get<SearchQrCodeViewModel>(scope);
        var found = new List<DeviceViewModel>();
        search.DeviceFound += (_, d) => found.Add(d);

        await search.StartSearch();

        var device = Assert.Single(found);
        Assert.Equal(("RMS-LOG-W-T10-D-2900001", sim.ApLogger.Address), (device.UseSoftApSettings!.Ssid, device.Address));
        Assert.True(await device.CheckDeviceSerial());
    }

    [Fact]
    public async Task OfSeveralSavedDevicesTheRemovedOneIsGoneAfterARestart()
    {
        using var scope = app.Host.Services.CreateScope();
        var search = app.Get<SearchNetworkViewModel>(scope);
        // Every logger that discovery finds is saved before one is removed.
        foreach (var d in await Found(search, null))
            await search.AddDevice(d);
        var devices = app.Get<DevicesViewModel>(scope);
        await devices.SelectDevicesBySerial(2900001);
        await devices.RemoveDevice(devices.SingleSelectedDevice!);

        // The second host uses the same HostArgs and so the same data folder. Its DevicesViewModel
        // therefore loads the list that was just saved.
        await using var restarted = Program.Build(app.HostArgs);
        var serials = restarted.Services.GetRequiredService<DevicesViewModel>().Devices.Select(d => d.Serial).ToList();
        Assert.Contains(2900002, serials);
        Assert.DoesNotContain(2900001, serials);
    }

    [Fact]
    public async Task AfterARestartTheStartPageOpensTheFirstSavedDevice()
    {
        using var scope = app.Host.Services.CreateScope();
        var search = app.Get<SearchNetworkViewModel>(scope);
        // Exactly one device must answer at the AP logger's address; it is saved before the
        // restart.
        await search.AddDevice(Assert.Single(await Found(search, sim.ApLogger.Address)));

        await using var restarted = Program.Build(app.HostArgs);
        var devices = restarted.Services.GetRequiredService<DevicesViewModel>();
        var navigation = new Navigation();
        var index = new StartPage();
        // The page's injected properties and OnAfterRender are non-public, so reflection sets them
        // and calls the first render (firstRender true) without a renderer.
        typeof(StartPage).GetProperty("DevicesViewModel", Hidden)!.SetValue(index, devices);
        typeof(StartPage).GetProperty("Navigation", Hidden)!.SetValue(index, navigation);
        typeof(StartPage).GetMethod("OnAfterRender", Hidden)!.Invoke(index, [true]);

        // The start page must navigate to the device page of the first saved device.
        Assert.Equal($"http://app/device?serial={devices.Devices.First().Serial}", navigation.Uri);
        Assert.Contains(devices.Devices, d => d.Serial == 2900001);
    }

    private const System.Reflection.BindingFlags Hidden = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

    private sealed class Navigation : NavigationManager
    {
        public Navigation() => Initialize("http://app/", "http://app/");
        /// <summary>
        /// Navigation only records the absolute target URI; there is no browser behind it.
        /// </summary>
        protected override void NavigateToCore(string uri, NavigationOptions options) => Uri = ToAbsoluteUri(uri).ToString();
    }

    [Fact]
    public async Task SavedSettingsSwitchTheLanguageAndTheTemperatureUnit()
    {
        using var scope = app.Host.Services.CreateScope();
        var settings = app.Get<SettingsDataViewModel>(scope);
        void Set(string name, string value) => settings.Properties.Single(p => p.PropertyName == name).Value = value;
        try
        {
            // The language is stored as a culture LCID, here German's; "0" restores the default in
            // the finally block.
            Set("AppLanguage", $"{CultureInfo.GetCultureInfo("de").LCID}");
            // TempUnit 1 is Fahrenheit, as in UnitConverterTests.
            Set("TempUnit", "1");
            await settings.Save();

            // With German active, the "Common.SearchDevice" text resolves to its German form.
            Assert.Equal("Gerät suchen", await Task.Run(() => app.Get<IStringLocalizer<AppTexts>>(scope)["Common.SearchDevice"].Value));
            // 20 °C × 9/5 + 32 = 68, shown with two decimals and the °F unit.
            Assert.Equal("68.00°F", app.Get<UnitConverter>(scope).GetWithUnit(20f, MeasurePointType.TempFlex));
        }
        finally
        {
            // The settings are reset even if an assertion fails, so later tests in the shared host
            // start from defaults.
            Set("AppLanguage", "0");
            Set("TempUnit", "0");
            await settings.Save();
        }
    }

    [Fact]
    public async Task WifiSetupConnectsAndKeepsTheCredentials()
    {
        using var scope = app.Host.Services.CreateScope();
        // The configuration value is set to "Office" before the setup view model loads its
        // configuration.
        app.Get<IConfiguration>(scope)["Wifi:Networks"] = "Office";
        var setup = app.Get<WifiSetupViewModel>(scope);
        await setup.LoadConfiguration();
        (setup.WifiName, setup.WifiPassword) = ("Office", "office-secret");

        // The connect comes first and the save second; afterwards the status must be Success and
        // the current SSID "Office".
        await setup.ConnectWifi();
        await setup.SaveWifiConfiguration();

        Assert.Equal(MudBlazor.Severity.Success, setup.StatusSeverity);
        Assert.Equal("Office", await app.Get<IWifiManager>(scope).GetCurrentWifiSsid());
        var reopened = app.Get<WifiSetupViewModel>(scope);
        // Loading again reads the stored networks, where "Office" must carry the password that was
        // typed.
        await reopened.LoadConfiguration();
        Assert.Equal("office-secret", Assert.Single(reopened.StoredWifis, w => w.Name == "Office").Password);
    }
}
