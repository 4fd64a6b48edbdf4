/*
 * Drives a connection and pairing page. It loads stored Wi‑Fi networks and RMS server entries from
 * the configuration store, and writes a chosen Wi‑Fi network into one of ten slots on the selected
 * device. It also pairs that device with an RMS server. AddToRms runs pairing as a fixed sequence:
 * validate inputs, optionally program Wi‑Fi, write the service address, reset the device, drop the
 * soft-AP link, open a server pairing session, poll until the device reports in, then add it with
 * its measure points. ConnectRMS must succeed first, because it creates the API client that every
 * later server call uses. Event handlers reload configuration or device defaults when the store or
 * the device selection changes.
 */
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using static Brasatra.RMS.App.Client.Dialog.TextDialogWithHideOption;
using Brasatra.RMS.App.Client.Extensions;
using Brasatra.RMS.App.Client.Interfaces.Tools.Dialog;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.DeviceManager;
using Brasatra.RMS.App.Client.ViewModel.Extras;
using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;
using Brasatra.RMS.App.Lib.Resources;
using Brasatra.RMS.App.Lib.RmsClient.Dtos.LanPairing;
using Brasatra.RMS.App.Lib.RmsClient.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using wDevicePortable.Driver.Enums;
using wDevicePortable.Driver.Measurement;
using wDevicePortable.Driver.Test;
using wDevicePortable.Driver.WifiConfiguration;
using static wDevicePortable.PortDriver.RoModbusProtocoll;

namespace Brasatra.RMS.App.Client.ViewModel.Connection;

public class ConnectionViewModel : BaseViewModelConnected, IDisposable
{
    private readonly IConfigurationStore _configurationStore;
    private readonly IRmsClientFactory _rmsClientFactory;
    private readonly DevicesViewModel _devicesViewModel;
    private readonly IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> _localizer;
    private readonly IDialogHelper _dialogHelper;
    private readonly NavigationManager _navigationManager;
    /// <summary>
    /// Created only in ConnectRMS after a successful connection test. Every server call in the
    /// pairing steps goes through it, so it stays null until a connection has succeeded.
    /// </summary>
    private IRmsApiClient _rmsApi;
    /// <summary>
    /// Set by InitPairing from the server's start-pairing answer. It is then sent with each status
    /// poll and with the final add request of the same pairing run.
    /// </summary>
    private int _pairingId;
    /// <summary>
    /// Cancellation flag read inside the polling loops of InitPairing, WaitForDevice and the
    /// button-press poll. Dispose sets it so a running pairing stops at its next check. Init and
    /// AddToRms clear it before starting.
    /// </summary>
    private bool _aborted;

    /// <summary>
    /// Replaced on each configuration load. It keeps its previous value when the store returns no
    /// Wi‑Fi object, and becomes an empty list when reading throws.
    /// </summary>
    public IList<WifiChannel> StoredWifis { get; private set; } = new List<WifiChannel>();
    public WifiChannel SelectedWifi { get; set; }

    public List<RmsConnectionData> RmsConfigurations { get; set; } = new();

    public HashSet<TreeItemData<RmsGroupTreeItem>> TreeItems { get; set; } = new();

    public List<AlarmSchema> AlarmSchemas { get; set; } = new();

    /// <summary>
    /// Filled by InitDeviceSettings with the device name plus serial. CheckPairingSettings rejects
    /// an empty value before pairing.
    /// </summary>
    public string DeviceName { get; set; } = string.Empty;
    /// <summary>
    /// Kept as text so the view can bind it directly. CheckPairingSettings requires an integer from
    /// 10 to 3600, and only then does GetAddNewDeviceConfig parse it; InitDeviceSettings sets it to
    /// "60".
    /// </summary>
    public string DeviceIntervall { get; set; } = string.Empty;

    /// <summary>
    /// Backed by the base class value store through GetValue/SetValue, unlike the plain
    /// WriteWifiSeverity. For that reason ShowWriteWifiStatus assigns the severity first and this
    /// text last.
    /// </summary>
    public string WriteWifiStatus
    {
        get => GetValue<string>();
        set => SetValue(value);
    }
    public Severity WriteWifiSeverity { get; set; } = Severity.Normal;

    public List<RmsPairingViewModelMeasurePoint> MeasurePoints { get; set; } = new();

    public bool IsProcessing { get; set; }

    public bool WriteWifiDisabled => IsProcessing || SelectedWifi == null;
    /// <summary>
    /// Pairing is blocked while busy or before a successful RMS connection. It is also blocked when
    /// the device uses a soft access point and the phone is not on that network. Because &amp;&amp;
    /// binds tighter than ||, the two soft-AP checks form a single condition.
    /// </summary>
    public bool PairRmsDisabled => IsProcessing || !RmsConnected || ConnectionController.HasSoftAp && !ConnectionController.IsConnectedToSoftApSsid;

    public string RmsPairingStatus { get; set; } = string.Empty;
    public RmsConnectionData SelectedRmsConfiguration { get; set; }
    public IEnumerable<RmsConnectionData> SelectedRmsConfigurations
    {
        // Wraps the single selection in a zero- or one-element sequence for a multi-select
        // binding. Assignments to this property are ignored, so the selection changes only through
        // SelectedRmsConfiguration or SelectRms.
        get => SelectedRmsConfiguration == null ? Array.Empty<RmsConnectionData>() : new[] { SelectedRmsConfiguration };
        set { }
    }

    /// <summary>
    /// Wenn keine Gruppe ausgewählt ist, dann ist sie null
    /// </summary>
    public RmsGroupTreeItem SelectedGroup { get; set; }

    /// <summary>
    /// Vereinfacht den Code laut https://mudblazor.com/components/tree-view#readonly-tree-binding-multi-select
    /// Wenn ein Node keine Kind-Nodes hat, dann gib ein leere liste zuruck. Alle anderen Nodes liefern ihre Kind Nodes.
    /// </summary>
    public static async Task<IReadOnlyCollection<TreeItemData<RmsGroupTreeItem>>> GetGroups(RmsGroupTreeItem parentNode)
    {
        // Nothing is awaited, so the task completes synchronously. A null parent yields a fresh
        // empty set, not the top-level TreeItems.
        return parentNode?.TreeItems ?? new HashSet<TreeItemData<RmsGroupTreeItem>>();
    }

    /// <summary>
    /// Falls back to a localized placeholder while no group is chosen, because SelectedGroup is
    /// null in that case.
    /// </summary>
    public string SelectedGroupName => SelectedGroup == null ? _localizer["Connection.NoGroupSelected"] : SelectedGroup.Title;

    public bool RmsConnected
    {
        get => GetValue<bool>();
        // Each assignment also raises a change notification named IsProcessing, as
        // RmsPairingSeverity does, so listeners for that name refresh after the connection state
        // changes.
        set
        {
            SetValue(value);
            OnPropertyChanged(nameof(IsProcessing));
        }
    }

    public Severity RmsPairingSeverity
    {
        get => GetValue<Severity>();
        set
        {
            SetValue(value);
            OnPropertyChanged(nameof(IsProcessing));
        }
    }

    /// <summary>
    /// Subscribes to the devices view model and to configuration changes. Dispose removes both
    /// handlers again.
    /// </summary>
    public ConnectionViewModel(IConfigurationStore configurationStore, IRmsClientFactory rmsClientFactory, DevicesViewModel devicesViewModel,
        Device.Connection.ConnectionIndicatorViewModel connectionController, IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> localizer, IDialogHelper dialogHelper, NavigationManager navigationManager) : base(connectionController)
    {
        _configurationStore = configurationStore;
        _rmsClientFactory = rmsClientFactory;
        _devicesViewModel = devicesViewModel;
        _localizer = localizer;
        _dialogHelper = dialogHelper;

        _devicesViewModel.PropertyChanged += ViewModelOnPropertyChanged;
        _configurationStore.ConfigurationChanged += ConfigurationChanged;
        _navigationManager = navigationManager;
    }

    /// <summary>
    /// Sets the abort flag before unsubscribing, so a pairing loop still running on this instance
    /// ends at its next check.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        _aborted = true;
        _devicesViewModel.PropertyChanged -= ViewModelOnPropertyChanged;
        _configurationStore.ConfigurationChanged -= ConfigurationChanged;
    }

    #region Events

    /// <summary>
    /// Does nothing unless exactly one device is selected. It rebuilds the pairing defaults when
    /// the selection changes, or when a property named CurrentConnectedSsid changes while the phone
    /// is on the device's soft-AP network.
    /// </summary>
    private async void ViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (_devicesViewModel.SingleSelectedDevice == null)
            return;

        if (e.PropertyName == nameof(DevicesViewModel.SelectedDevices))
            await InitDeviceSettings(_devicesViewModel.SingleSelectedDevice);

        else if (e.PropertyName == nameof(ConnectionController.CurrentConnectedSsid))
        {
            if (ConnectionController.IsConnectedToSoftApSsid)
                await InitDeviceSettings(_devicesViewModel.SingleSelectedDevice);
        }
    }
    #endregion

    #region Init

    /// <summary>
    /// The changed type in e is not inspected: both the Wi‑Fi and the RMS lists are reloaded on
    /// every configuration change.
    /// </summary>
    private async void ConfigurationChanged(object sender, Type e)
    {
        await LoadWifiConfiguration();
        await LoadRmsConfiguration();
        OnPropertyChanged(nameof(IsProcessing));
    }

    /// <summary>
    /// Resets the connection flag and the abort flag first, so a page reopened after Dispose starts
    /// disconnected and can pair again. Device defaults are loaded only when a single device is
    /// selected.
    /// </summary>
    public async Task Init()
    {
        RmsConnected = false;
        _aborted = false;
        await LoadWifiConfiguration();
        await LoadRmsConfiguration();
        ShowStatus(Severity.Normal, string.Empty);

        if (_devicesViewModel.SingleSelectedDevice != null)
            await InitDeviceSettings(_devicesViewModel.SingleSelectedDevice);
    }

    #endregion

    #region Wifi

    /// <summary>
    /// IsProcessing brackets the whole operation. It is reset on the early return as well, so the
    /// buttons bound to WriteWifiDisabled are not left disabled.
    /// </summary>
    public async Task ProgramWifi()
    {
        IsProcessing = true;

        if (SelectedWifi == null)
        {
            ShowWriteWifiStatus(Severity.Warning, _localizer["Connection.NoWifiSelected"]);
            IsProcessing = false;
            return;
        }

        if (_devicesViewModel.SingleSelectedDevice == null)
            ShowWriteWifiStatus(Severity.Warning, _localizer["Connection.NoDeviceSelected"]);
        else
        {
            ShowWriteWifiStatus(Severity.Info, _localizer["Connection.ProgrammingWifi"]);
            // The private overload turns every failure into a severity and message pair instead of
            // throwing, so the status line always shows the outcome.
            var (severity, message) = await ProgramWifi(_devicesViewModel.SingleSelectedDevice, SelectedWifi);
            WriteWifiSeverity = severity;
            WriteWifiStatus = message;
        }
        IsProcessing = false;
    }

    private void ShowWriteWifiStatus(Severity severity, string message)
    {
        WriteWifiSeverity = severity;
        WriteWifiStatus = message;
    }

    /// <summary>
    /// Reads all ten device slots, lets ApplyWifiSettings pick and change one of them, and writes
    /// back only that slot. ApplicationException messages are shown as they are. Other errors show
    /// a generic localized text unless a debugger is attached, in which case the raw message
    /// appears.
    /// </summary>
    private async Task<(Severity severity, string message)> ProgramWifi(DeviceViewModel device, WifiChannel wifiChannel)
    {
        try
        {
            List<WifiConnectionData_WifiLogger> wifiSettings = new();
            await ReadWifiSettings(device, wifiSettings);

            // Example: all ten SSIDs are blank and no channel was passed, so there is nothing to
            // keep or write and the call fails with the "no Wi‑Fi selected" text.
            if (wifiSettings.Count(x => x.SSID.Trim()?.Length == 0) == 10 && wifiChannel == null)
            {
                throw new ApplicationException(_localizer["Connection.NoWifiSelected"]);
            }

            // Writes only when exactly ten entries were read. ReadWifiSettings either delivers all
            // ten or throws.
            if (wifiChannel != null && wifiSettings.Count == 10)
            {
                var wifiSetting = ApplyWifiSettings(wifiSettings, wifiChannel);
                if (wifiSetting != null)
                    await WriteWifiSettings(device, wifiSetting);
            }
        }
        catch (ApplicationException ex)
        {
            return (Severity.Error, ex.Message);
        }
        catch (Exception ex)
        {
            if (Debugger.IsAttached)
                return (Severity.Error, ex.Message);
            else
                return (Severity.Error, _localizer["Connection.ErrorOccured"]);
        }

        return new(Severity.Success, _localizer["Connection.WriteWifiSuccess"]);
    }

    /// <summary>
    /// Reads slots 0 to 9 in order, appending each result so list positions match slot indices. A
    /// failed read is retried once after 100 ms. A second failure aborts the whole read with a
    /// localized ApplicationException.
    /// </summary>
    private async Task ReadWifiSettings(DeviceViewModel device, List<WifiConnectionData_WifiLogger> wifiSettings)
    {
        for (byte index = 0; index < 10; index++)
        {
            WifiConnectionData_WifiLogger wifiSetting = new() { Index = index };
            var result = await device.Read(wifiSetting);

            if (result.Item1 != wDevicePortable.PortDriver.RoModbusProtocoll.Status.NoError)
            {
                await Task.Delay(100);
                result = await device.Read(wifiSetting);
            }
            if (result.Item1 != wDevicePortable.PortDriver.RoModbusProtocoll.Status.NoError)
            {
                throw new ApplicationException(_localizer["Connection.WriteWifiError"]);
            }

            wifiSettings.Add(result.Item2);
        }
    }

    /// <summary>
    /// Picks the slot to overwrite in priority order: a slot with the same SSID gets only the new
    /// password; otherwise the first blank slot is used; otherwise the least recently used slot.
    /// Example: all ten slots are used and the new name matches none of them, so the entry with the
    /// earliest LastUsed is replaced. The chosen entry is changed in place and returned. Null comes
    /// back only for an empty list.
    /// </summary>
    private static WifiConnectionData_WifiLogger ApplyWifiSettings(List<WifiConnectionData_WifiLogger> wifiSettings, WifiChannel wifiChannel)
    {
        // Wenn SSID vorhanden, dann Passwort aktualisiern
        var sameSsid = wifiSettings.FirstOrDefault(x => x.SSID == wifiChannel.Name);
        // The SSID match is an exact, case-sensitive string comparison. The stored SSID keeps its
        // value and only its password and LastUsed change.
        if (sameSsid != null)
        {
            sameSsid.Password = wifiChannel.Password;
            sameSsid.LastUsed = DateTime.UtcNow;
            return sameSsid;
        }

        // Wenn leer, dann speicher SSID + Passwort
        var emptySsid = wifiSettings.FirstOrDefault(x => x.SSID.Trim()?.Length == 0);
        if (emptySsid != null)
        {
            emptySsid.SSID = wifiChannel.Name;
            emptySsid.Password = wifiChannel.Password;
            emptySsid.LastUsed = DateTime.UtcNow;
            return emptySsid;
        }

        // Sind alle belegt, dann speicher den ältesten Eintrag.
        var oldest = wifiSettings.OrderBy(x => x.LastUsed).FirstOrDefault();
        // OrderBy is stable, so when several slots share the same LastUsed the lowest slot index
        // is replaced.
        if (oldest != null)
        {
            oldest.SSID = wifiChannel.Name;
            oldest.Password = wifiChannel.Password;
            oldest.LastUsed = DateTime.UtcNow;
            return oldest;
        }

        return null;
    }

    /// <summary>
    /// Confirms the device serial before writing, so a different device reachable on the same link
    /// is not overwritten. A non-success write status is turned into localized text, with a generic
    /// Wi‑Fi error as the fallback.
    /// </summary>
    private async Task WriteWifiSettings(DeviceViewModel device, WifiConnectionData_WifiLogger wifiSettings)
    {
        if (!await device.CheckDeviceSerial())
            throw new ApplicationException(_localizer["Common.WrongDevice"]);

        var result = await device.Write(wifiSettings);
        if (result != Status.NoError)
            throw new ApplicationException(_localizer.GetErrorStatusText(result, _localizer["Connection.WriteWifiError"]));

    }

    #endregion

    #region RMS

    /// <summary>
    /// Passing null clears the selection without any connection attempt.
    /// </summary>
    public async Task SelectRms(RmsConnectionData rms)
    {
        SelectedRmsConfiguration = rms;

        if (SelectedRmsConfiguration != null)
            await ConnectRMS();
    }

    /// <summary>
    /// Leaves the device's soft-AP network before testing the server and rejoins it afterwards,
    /// both when the user cancels and on the normal path. The loop repeats the network test for as
    /// long as the user picks Retry. A cancel clears the selection and notifies the multi-select
    /// binding.
    /// </summary>
    public async Task ConnectRMS()
    {
        if (SelectedRmsConfiguration == null)
        {
            ShowStatus(Severity.Warning, _localizer["Connection.NoRmsSelected"]);
            return;
        }

        bool reconnectNeeded = false;
        bool permissionOk = true;

        if (ConnectionController.IsConnectedToSoftApSsid)
        {
            await ConnectionController.Disconnect();
            reconnectNeeded = true;
        }

        ShowStatus(Severity.Info, _localizer["Connection.ConnectingToRms"]);


        RmsConnectionTester connectionTester = new(_rmsClientFactory, _localizer);

        do
        {
            var networkOk = await RmsConnectionTester.TestSystemNetworkConnection(SelectedRmsConfiguration);

            if (!networkOk)
            {
                var result = await AskUserToEnsureNetworkConnectivityRms();
                if (!result)
                {
                    ShowStatus(Severity.Warning, _localizer["Connection.NetworkServerConnectionError"]);
                    SelectedRmsConfiguration = null;
                    OnPropertyChanged(nameof(SelectedRmsConfigurations));
                    if (reconnectNeeded)
                        await ConnectionController.Connect();
                    return;
                }
            }
            else
                break;
        } while (true);

        // Runs only once plain network access is confirmed. From here on the tester holds the
        // result, the status text and the severity that are shown at the end.
        await connectionTester.TestRmsConnection(SelectedRmsConfiguration);

        if (connectionTester.IsConnected)
        {
            _rmsApi = _rmsClientFactory.CreateApiClient(SelectedRmsConfiguration.RmsUserUrl);
            // An empty group list counts as missing permission. RmsConnected then stays false and
            // the access-denied warning replaces the tester's status.
            permissionOk = await LoadGroups();
            await LoadAlarmSchemas();
        }

        if (reconnectNeeded)
            await ConnectionController.Connect();

        RmsConnected = connectionTester.IsConnected && permissionOk;

        if (!permissionOk)
            ShowStatus(Severity.Warning, _localizer["Connection.AccessDenied"]);
        else
            ShowStatus(connectionTester.RmsConnectionSeverity, connectionTester.RmsConnectionStatus);
    }

    /// <summary>
    /// Returns true only when the Retry button, configured as the yes button, was clicked.
    /// </summary>
    private async Task<bool> AskUserToEnsureNetworkConnectivityRms()
    {
        var res = await _dialogHelper.ShowTextDialogWithHideOption(new TextDialogWithHideOptions()
        {
            Title = _localizer["Connection.NetworkServerConnectionError"],
            Text = _localizer["Connection.NetworkServerConnectionErrorText"],
            ButtonYesText = _localizer["Common.Retry"],
            ButtonCancelText = _localizer["Common.Cancel"],
            ShowDoNotDisplayAnymore = false
        });

        return res.ButtonYesClicked;
    }
    #endregion

    /// <summary>
    /// For an offline device, CheckDeviceSerial is called once to refresh its state. Pairing starts
    /// only if the device is online afterwards.
    /// </summary>
    public async Task DoRmsPairing()
    {
        IsProcessing = true;
        var device = _devicesViewModel.SingleSelectedDevice;

        if (device == null)
            ShowStatus(Severity.Warning, _localizer["Common.NoDeviceSelected"]);
        else if (!device.IsOnline)
        {
            await device.CheckDeviceSerial();
            if (!device.IsOnline)
                ShowStatus(Severity.Warning, _localizer["Common.DeviceOffline"]);
        }

        if (device?.IsOnline ?? false)
            await AddToRms(device, SelectedWifi);

        IsProcessing = false;
    }

    /// <summary>
    /// Without an RMS connection it only connects and returns, so the user has to start pairing
    /// again. The order matters. Wi‑Fi programming, the service address write and the device reset
    /// all need the soft-AP link, and ResetWifi then drops that link before the server-side steps.
    /// TaskCanceledException is reported as an abort, and any other exception's message is shown
    /// directly.
    /// </summary>
    private async Task AddToRms(DeviceViewModel device, WifiChannel wifiChannel)
    {

        try
        {
            _aborted = false;

            if (!RmsConnected)
            {
                await ConnectRMS();
                return;
            }
            CheckPairingSettings(device);

            ShowStatus(Severity.Info, _localizer["Connection.ProgrammingDevice"]);

            await CheckDeviceWifi(device, wifiChannel);
            await WriteDeviceServiceUrl(device);
            await ResetDevice(device);
            await ResetWifi(device);

            ShowStatus(Severity.Info, _localizer["Connection.StartPairing"]);
            await InitPairing(device);

            // Ready means the device reached the server but still waits for its button to be
            // pressed. OK skips that dialog.
            var result = await WaitForDevice(device);
            if (result == WaitForDeviceStatus.Ready)
                await WaitForDeviceButtonPress(device);

            ShowStatus(Severity.Info, _localizer["Connection.AddingDevice"]);
            // A fixed two-second pause before the add request is sent.
            await Task.Delay(2000);
            var deviceId = await PairDevice(device);

            // No translation
            ShowStatus(Severity.Success, _localizer["Connection.DeviceAdded"] + $" (DEV-{deviceId})");

            // Soft-AP devices are offered removal from the local list once they are paired.
            if (device.UseSoftApSettings != null)
                await AskUserToRemoveDevice();

        }
        catch (TaskCanceledException)
        {
            ShowStatus(Severity.Error, _localizer["Connection.PairingAborted"]);
            return;
        }
        catch (Exception ex)
        {
            ShowStatus(Severity.Error, ex.Message);
            return;
        }
    }

    /// <summary>
    /// On confirmation, removes whichever device is currently the single selection, then navigates
    /// to the app's base address.
    /// </summary>
    private async Task AskUserToRemoveDevice()
    {
        var res = await _dialogHelper.ShowTextDialogWithHideOption(new TextDialogWithHideOptions()
        {
            Title = _localizer["Connection.DeviceAdded"],
            Text = _localizer["Connection.RemoveAfterPair"],
            ButtonYesText = _localizer["Common.Ok"],
            ButtonCancelText = _localizer["Common.Cancel"],
            ShowDoNotDisplayAnymore = false
        });

        // Wenn die Methode zurückkehrt, ist der Dialog geschlossen
        if (res.ButtonYesClicked)
        {
            if (_devicesViewModel.SingleSelectedDevice != null)
            {
                await _devicesViewModel.RemoveDevice(_devicesViewModel.SingleSelectedDevice);
                _navigationManager.NavigateTo(string.Empty);
            }
        }
    }

    /// <summary>
    /// Sets the server address on the first property block through reflection, because device
    /// models expose one of two layouts. A WebServicePath property gets the full device URL plus
    /// the service suffix. Otherwise host, port and path are set separately, and any of these three
    /// that is missing is skipped.
    /// </summary>
    private async Task WriteDeviceServiceUrl(DeviceViewModel device)
    {
        var statusProps = await device.ReadProperties();
        if (statusProps != Status.NoError)
            throw new ApplicationException(_localizer["Connection.DeviceCommunicationError"]);

        var ok = await device.CheckDeviceSerial();
        if (!ok)
            throw new ApplicationException(_localizer["Common.WrongDevice"]);

        var webServiceProps = device.Properties[0].GetType().GetProperties().Where(p => p.Name.StartsWith("WebService")).ToList();

        var pWebServicePath = webServiceProps.FirstOrDefault(p => p.Name == "WebServicePath");
        if (pWebServicePath != null)
        {
            pWebServicePath.SetValue(device.Properties[0], SelectedRmsConfiguration.RmsDeviceUrl + "/DeviceService");
        }
        else
        {
            var pServiceHost = webServiceProps.FirstOrDefault(p => p.Name == "WebServiceHost");
            var pServicePort = webServiceProps.FirstOrDefault(p => p.Name == "WebServicePort");
            var pWebServiceUrl = webServiceProps.FirstOrDefault(p => p.Name == "WebServiceUrl");

            // UriBuilder fills in the scheme's default port. An https address on the default port
            // 443 is rewritten to http on port 80, while https on any other port is kept as it is.
            var uri = new UriBuilder(SelectedRmsConfiguration.RmsDeviceUrl + "/wService3.DeviceService.svc");

            if (uri.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase)
                && uri.Port == 443)
            {
                uri.Scheme = "http";
                uri.Port = 80;
            }

            pServiceHost?.SetValue(device.Properties[0], uri.Host);
            // The property expects ushort, so the port from UriBuilder is narrowed.
            pServicePort?.SetValue(device.Properties[0], (ushort)uri.Port);
            pWebServiceUrl?.SetValue(device.Properties[0], uri.Path);
        }

        // Writes back every property, not only the service fields.
        var statusWriteProps = await device.WriteProperties();
        if (statusWriteProps != Status.NoError)
            throw new ApplicationException(_localizer.GetErrorStatusText(statusWriteProps, _localizer["Connection.DeviceCommunicationError"]));
    }

    /// <summary>
    /// Validates the pairing input in a fixed order and throws at the first failure. Group id 0
    /// counts as no group. Devices with measurement need at least one measure point, and every
    /// point needs a name. The interval must be an integer from 10 to 3600, both ends included.
    /// Example: "5" fails the lower bound, and "abc" fails with the invalid-interval text.
    /// </summary>
    private void CheckPairingSettings(DeviceViewModel device)
    {
        if (SelectedGroup == null || SelectedGroup.Id == 0)
            throw new ApplicationException(_localizer["Connection.NoGroupSelected"]);

        if (string.IsNullOrEmpty(DeviceName))
            throw new ApplicationException(_localizer["Connection.NoDeviceNameEntered"]);

        if (device.HasMeasurement)
        {
            foreach (var mp in MeasurePoints)
            {
                if (string.IsNullOrEmpty(mp.Name))
                    throw new ApplicationException(_localizer["Connection.NoMpNameEntered"]);
            }
            if (MeasurePoints.Count == 0)
                throw new ApplicationException(_localizer["Connection.NoMpExist"]);
        }

        if (string.IsNullOrEmpty(DeviceIntervall))
            throw new ApplicationException(_localizer["Connection.NoIntervalEntered"]);

        if (!int.TryParse(DeviceIntervall, out _))
            throw new ApplicationException(_localizer["Connection.InvalidIntervall"]);

        if (int.TryParse(DeviceIntervall, out var i))
        {
            if (i < 10)
                throw new ApplicationException(string.Format(_localizer["Connection.IntervallLimited"], "> 10s"));
            if (i > 3600)
                throw new ApplicationException(string.Format(_localizer["Connection.IntervallLimited"], "< 3600s"));
        }
    }

    /// <summary>
    /// Programs Wi‑Fi only for soft-AP devices with a selected channel, and only while the phone is
    /// on the soft-AP network. The result is copied into the pairing status, and anything other
    /// than Success stops pairing with that message.
    /// </summary>
    private async Task CheckDeviceWifi(DeviceViewModel device, WifiChannel wifiChannel)
    {
        // Wenn die Settings aus der Config, diese Programmieren
        if (wifiChannel != null && device.UseSoftApSettings != null)
        {
            if (ConnectionController.IsConnectedToSoftApSsid)
            {
                ShowStatus(Severity.Info, _localizer["Connection.ProgrammingWifi"]);
                var (sev, mes) = await ProgramWifi(device, wifiChannel);

                RmsPairingSeverity = sev;
                RmsPairingStatus = mes;

                if (!RmsPairingSeverity.Equals(Severity.Success))
                    throw new ApplicationException(RmsPairingStatus);
            }
        }
    }

    /// <summary>
    /// The serial is checked before the reset data is written, so only the device being paired
    /// receives the reset.
    /// </summary>
    private async Task ResetDevice(DeviceViewModel device)
    {
        if (device.UseSoftApSettings != null && ConnectionController.IsConnectedToSoftApSsid)
        {
            if (!await device.CheckDeviceSerial())
                throw new ApplicationException(_localizer["Common.WrongDevice"]);
            TestDataReset_LanDevices reset = new(); await device.Write(reset);
        }
    }

    /// <summary>
    /// Dropping the soft-AP connection lets the following server calls go over the phone's regular
    /// network.
    /// </summary>
    private async Task ResetWifi(DeviceViewModel device)
    {
        if (device.UseSoftApSettings != null && ConnectionController.IsConnectedToSoftApSsid)
        {
            ShowStatus(Severity.Info, _localizer["Common.ResetWifi"]);
            await ConnectionController.Disconnect();
        }
    }

    /// <summary>
    /// Tests the server again before opening the pairing session. The start request is retried
    /// every five seconds. It throws only when an attempt fails after the 30-second deadline, so
    /// there are about seven attempts. The abort flag is checked between attempts.
    /// </summary>
    private async Task InitPairing(DeviceViewModel device)
    {
        RmsConnectionTester connectionTester = new(_rmsClientFactory, _localizer);

        await connectionTester.TestRmsConnection(SelectedRmsConfiguration);

        if (!connectionTester.IsConnected)
            throw new ApplicationException(_localizer["Connection.RmsError"] + " :" + connectionTester.RmsConnectionStatus);

        DateTime maxWait = DateTime.UtcNow.AddSeconds(30);
        while (true)
        {
            var resultStartPairing = await _rmsApi.LanPairingStartPairing(new()
            {
                Token = SelectedRmsConfiguration.RmsApiToken,
                Serial = (uint)device.Serial,
            });

            if (resultStartPairing.Status != "OK" && DateTime.UtcNow > maxWait)
                throw new ApplicationException(_localizer["Connection.RmsError"] + " :" + resultStartPairing.Message);
            if (resultStartPairing.Status == "OK")
            {
                _pairingId = resultStartPairing.PairingId;
                break;
            }

            if (_aborted)
                throw new ApplicationException(_localizer["Connection.PairingAborted"]);

            await Task.Delay(TimeSpan.FromSeconds(5));
        }
    }

    /// <summary>
    /// Polls the pairing status every five seconds for up to two minutes, checking the abort flag
    /// after each pause. Any status other than OK or Ready keeps it waiting. A timeout throws
    /// "device not found".
    /// </summary>
    private async Task<WaitForDeviceStatus> WaitForDevice(DeviceViewModel device)
    {
        DateTime maxWait = DateTime.UtcNow.AddMinutes(2);
        var getPairingStatusRequest = new GetPairingStatusRequestDto()
        {
            Token = SelectedRmsConfiguration.RmsApiToken,
            Serial = (uint)device.Serial,
            PairingId = _pairingId,
        };

        do
        {
            var status = await _rmsApi.LanPairingGetStatus(getPairingStatusRequest);
            if (status.Status == "OK" || status.Status == "Ready")
            {
                return status.Status == "OK"
                    ? WaitForDeviceStatus.OK
                    : WaitForDeviceStatus.Ready;
            }
            await Task.Delay(TimeSpan.FromSeconds(5));

            if (_aborted)
                throw new ApplicationException(_localizer["Connection.PairingAborted"]);

        } while (DateTime.UtcNow < maxWait);

        throw new ApplicationException(_localizer["Connection.DeviceNotFound"]);
    }

    /// <summary>
    /// Shows the press-button dialog and, in parallel, polls for an OK status, then continues with
    /// whichever finishes first. Cancelling the token closes the dialog and interrupts the poll's
    /// delay. Pairing continues only if the poll completed with true. If the user closed the dialog
    /// first, the poll is usually not finished yet, so a pairing error is thrown.
    /// </summary>
    private async Task WaitForDeviceButtonPress(DeviceViewModel device)
    {
        using CancellationTokenSource cts = new();
        // The dialog's only button is the yes button, labelled Cancel, so closing the dialog means
        // giving up.
        var userDialogTask = _dialogHelper.ShowTextDialogWithHideOption(
            new TextDialogWithHideOptions()
            {
                Title = _localizer["Connection.AddingDevice"],
                Text = _localizer["Connection.PressButton"],
                ImageSrc = $"devices/{device.Name}-pair.png",
                ButtonYesText = _localizer["Common.Cancel"],
                ShowDoNotDisplayAnymore = false,
                CloseDialogRequest = cts.Token
            });

        var checkOkTask = Task.Run(async () =>
        {
            var maxWait = DateTime.UtcNow.AddMinutes(2);
            var req = new GetPairingStatusRequestDto()
            {
                Token = SelectedRmsConfiguration.RmsApiToken,
                Serial = (uint)device.Serial,
                PairingId = _pairingId,
            };

            do
            {
                var st = await _rmsApi.LanPairingGetStatus(req);
                if (st.Status == "OK") return true;

                await Task.Delay(TimeSpan.FromSeconds(5), cts.Token);

                if (_aborted) throw new ApplicationException(_localizer["Connection.PairingAborted"]);
            }
            while (DateTime.UtcNow < maxWait);

            return false;
        });

        await Task.WhenAny(userDialogTask, checkOkTask);
        cts.Cancel();

        // Awaiting the finished poll also rethrows its exception, for example the abort exception.
        if (!checkOkTask.IsCompleted || checkOkTask.IsCanceled || !await checkOkTask)
            throw new ApplicationException(_localizer["Connection.PairingError"]);
    }

    /// <summary>
    /// Sends the collected device configuration under the current pairing id and returns the device
    /// id assigned by the server. A null or non-OK response throws, with "?" standing in for a
    /// missing message.
    /// </summary>
    private async Task<int> PairDevice(DeviceViewModel device)
    {
        var request = new AddDeviceRequestDto
        {
            Token = SelectedRmsConfiguration.RmsApiToken,
            Serial = (uint)device.Serial,
            PairingId = _pairingId,
            NewDevice = GetAddNewDeviceConfig(device)
        };

        var result = await _rmsApi.LanPairingAddDevice(request);

        if (result?.Status != "OK")
            throw new ApplicationException(_localizer["Connection.PairingError"] + $": {result?.Status} / {result?.Message ?? "?"}");

        return result.DeviceId;
    }

    /// <summary>
    /// Builds the add request from the form fields. Each measure point gets an index counted
    /// separately per measure point type from 0. Example: types Temperature, Temperature, Humidity
    /// give indices 0, 1, 0. ToArray runs the Select exactly once, in list order, which the shared
    /// counter depends on. The int.Parse relies on CheckPairingSettings having accepted the text
    /// earlier in AddToRms.
    /// </summary>
    private AddDeviceRequestDto.DeviceConfigDto GetAddNewDeviceConfig(DeviceViewModel device)
    {
        Dictionary<MeasurePointType, int> indexTypeCounter = new();

        if (SelectedGroup == null)
            throw new ApplicationException(_localizer["Connection.NoGroupSelected"]);

        return new AddDeviceRequestDto.DeviceConfigDto
        {
            Type = device.DeviceType,
            Serial = device.Serial,
            Name = DeviceName,
            Interval = int.Parse(DeviceIntervall),
            GroupId = SelectedGroup.Id,
            Measurepoints = MeasurePoints.Select(mp =>
            {
                if (!indexTypeCounter.ContainsKey(mp.Type))
                    indexTypeCounter[mp.Type] = -1;

                indexTypeCounter[mp.Type]++;
                return new AddDeviceRequestDto.DeviceConfigDto.MeasurepointConfigDto
                {
                    Typ = (int)mp.Type,
                    Name = mp.Name,
                    Unit = null,
                    Index = indexTypeCounter[mp.Type],
                    Warning = GetWarning(mp),
                    Alarm = GetAlarm(mp),
                    AlarmSchemaId = mp.SelectedAlarmSchemaId
                };
            }).ToArray()
        };
    }

    /// <summary>
    /// Returns null when both warning limits are empty. Otherwise it returns an enabled setup with
    /// either limit possibly null and a fixed hysteresis of 0.5.
    /// </summary>
    private static AddDeviceRequestDto.DeviceConfigDto.AlarmSetup GetWarning(RmsPairingViewModelMeasurePoint mp)
    {
        if (mp.WarningLow == null && mp.WarningHigh == null)
            return null;
        return new AddDeviceRequestDto.DeviceConfigDto.AlarmSetup()
        {
            Enable = true,
            LowLimit = mp.WarningLow,
            HighLimit = mp.WarningHigh,
            Hysterese = 0.5f
        };
    }

    /// <summary>
    /// Same rule as GetWarning, applied to the alarm limits.
    /// </summary>
    private static AddDeviceRequestDto.DeviceConfigDto.AlarmSetup GetAlarm(RmsPairingViewModelMeasurePoint mp)
    {
        if (mp.AlarmLow == null && mp.AlarmHigh == null)
            return null;
        return new AddDeviceRequestDto.DeviceConfigDto.AlarmSetup()
        {
            Enable = true,
            LowLimit = mp.AlarmLow,
            HighLimit = mp.AlarmHigh,
            Hysterese = 0.5f
        };
    }

    /// <summary>
    /// Rebuilds the group tree and reports whether the server returned at least one group.
    /// ConnectRMS treats an empty result as missing permission.
    /// </summary>
    private async Task<bool> LoadGroups()
    {
        var groupDtos = await _rmsApi.LanPairingGetGroups(new GetGroupsRequestDto()
        {
            Token = SelectedRmsConfiguration.RmsApiToken,
        });

        CreateTreeItems(groupDtos);

        return groupDtos.Count > 0;
    }

    private async Task LoadAlarmSchemas()
    {
        var alarmSchemaDtos = await _rmsApi.LanPairingGetAlarmSchemas(new GetAlarmSchemasRequestDto
        {
            Token = SelectedRmsConfiguration.RmsApiToken,
        });

        // Names are HTML-decoded for display.
        AlarmSchemas = alarmSchemaDtos.Select(x => new AlarmSchema { Id = x.Id, Name = HttpUtility.HtmlDecode(x.Name) }).ToList();

        // Entry 0 means "no alarm schema" and matches the default SelectedAlarmSchemaId set in
        // InitDeviceSettings.
        AlarmSchemas.Insert(0, new AlarmSchema
        {
            Id = 0,
            Name = _localizer["Connection.NoAlarmSchema"],
        });
    }

    /// <summary>
    /// Builds the group tree in two passes. First every group becomes a node keyed by Id. Then each
    /// group is attached under its parent's node, or collected as a root. Children keep the
    /// server's order, while roots are sorted by Id. A duplicate Id makes ToDictionary throw, and
    /// so does a ParentGroupId with no matching group.
    /// </summary>
    private void CreateTreeItems(ICollection<GetGroupsResponseItemDto> groupDtos)
    {
        TreeItems = new HashSet<TreeItemData<RmsGroupTreeItem>>();
        List<RmsGroupTreeItem> groups = new();

        var treeNodes = groupDtos.Select(g => new RmsGroupTreeItem(g.Id, HttpUtility.HtmlDecode(g.Name))).ToDictionary(g => g.Id);

        foreach (var g in groupDtos)
        {
            if (g.IsRoot)
                groups.Add(treeNodes[g.Id]);
            else
                treeNodes[g.ParentGroupId].TreeItems.Add(new TreeItemData<RmsGroupTreeItem> { Value = treeNodes[g.Id] });
        }

        foreach (var group in groups.OrderBy(g => g.Id))
            TreeItems.Add(new TreeItemData<RmsGroupTreeItem> { Value = group });
    }

    /// <summary>
    /// Severity is assigned first because its setter raises the notifications, and the status text
    /// comes last.
    /// </summary>
    private void ShowStatus(Severity severity, string status)
    {
        RmsPairingSeverity = severity;
        RmsPairingStatus = status;
    }

    #region private Config methods

    private async Task LoadRmsConfiguration()
    {
        var config = await _configurationStore.ReadConfigurationObject<RmsConfiguration>();
        // A missing configuration object yields an empty list.
        RmsConfigurations = config?.Configurations ?? new();
    }

    private async Task LoadWifiConfiguration()
    {
        // Any read error is swallowed and leaves an empty Wi‑Fi list.
        try
        {
            var config = await _configurationStore.ReadConfigurationObject<WifiConfiguration>();
            if (config != null)
                StoredWifis = config.Channels;
        }
        catch (Exception)
        {
            StoredWifis = new List<WifiChannel>();
        }
    }
    #endregion

    /// <summary>
    /// One editable row of the pairing form. Type and Name must be set on creation, and each limit
    /// left null is not sent to the server.
    /// </summary>
    public class RmsPairingViewModelMeasurePoint
    {
        public required MeasurePointType Type { get; set; }
        public required string Name { get; set; }
        public int SelectedAlarmSchemaId { get; set; }

        public float? WarningLow { get; set; }
        public float? WarningHigh { get; set; }
        public float? AlarmLow { get; set; }
        public float? AlarmHigh { get; set; }
    }

    /// <summary>
    /// Resets the form for the given device: the name becomes device name plus serial, the interval
    /// "60", and the status is cleared. If the device has no values yet, measurement data is read
    /// once, and each value type gets a localized name. A failed read shows an offline warning and
    /// leaves no measure points. Each value becomes one measure point suffixed with the serial,
    /// with schema 0.
    /// </summary>
    private async Task InitDeviceSettings(DeviceViewModel device)
    {
        DeviceName = $"{device.Name}-{device.Serial}";
        DeviceIntervall = "60";
        RmsPairingStatus = string.Empty;
        MeasurePoints.Clear();

        if (device.Values.Count == 0) // no meaningful data yet
        {
            var data = await device.ReadMeasureData();
            if (data != null)
            {
                device.Values = data.Values.Select(value => new MeasureViewData()
                {
                    // Translate MeasurePointType
                    Name = _localizer[$"Parameter.{value.ValueType}"],
                    Type = value.ValueType
                }).ToList( 
                );
            }
            else
            {
                ShowStatus(Severity.Warning, _localizer["Common.DeviceOffline"]);
            }
        }

        foreach (var measureViewData in device.Values)
            MeasurePoints.Add(new RmsPairingViewModelMeasurePoint
            {
                Type = measureViewData.Type,
                Name = $"{measureViewData.Name}-{device.Serial}",
                SelectedAlarmSchemaId = 0
            });

        OnPropertyChanged(nameof(device));
    }

    /// <summary>
    /// Result of WaitForDevice. Ready means the device must still confirm by button press, and OK
    /// means the server has already confirmed the pairing.
    /// </summary>
    enum WaitForDeviceStatus
    {
        Ready,
        OK,
    }
}
