/*
 * Drives the connection indicator that joins and leaves the selected device's soft access point
 * Wi-Fi network. Once soft AP settings are set, a periodic task polls the current SSID every
 * second, and IsConnectedToSoftApSsid compares it with the soft AP SSID. Connect remembers the
 * previous SSID and which device asked for the connection, so that Disconnect can restore that
 * SSID. ShouldPreventNavigation uses the same state to offer a disconnect when the page is left.
 * ConnectionChanging stays set during each Wi-Fi call so the poller does not overwrite the SSID
 * mid-change. Change notifications from the devices view model are forwarded under the same
 * property names.
 */
using Microsoft.Extensions.Localization;
using MudBlazor;
using static Brasatra.RMS.App.Client.Dialog.TextDialogWithHideOption;
using Brasatra.RMS.App.Client.Interfaces.Tools.Dialog;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Lib.Resources;
using Brasatra.RMS.App.Lib.WifiManager.Interfaces;
using Brasatra.RMS.Utilities.TPL;

namespace Brasatra.RMS.App.Client.ViewModel.Device.Connection;
public class ConnectionIndicatorViewModel : BaseViewModel, IAsyncDisposable
{
	private readonly IWifiManager _wifiManager;
	private readonly IDialogHelper _dialogHelper;
	private readonly IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> _appLocalizer;
	private readonly DevicesViewModel _devicesViewModel;

	private readonly PeriodicTask _wifiMonitoringPeriodTask;

	private DeviceViewModel.SoftApSettings? _softApSettings;
	private string? _restoreSsid;

	private DeviceViewModel? _shouldDisconnectOnExitSource;

	public ConnectionIndicatorViewModel(IWifiManager wifiManager,
		IDialogHelper dialogHelper,
		IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> appLocalizer,
		DevicesViewModel devicesViewModel)
	{
		_wifiManager = wifiManager;
		_dialogHelper = dialogHelper;
		_appLocalizer = appLocalizer;
		_devicesViewModel = devicesViewModel;
		_devicesViewModel.PropertyChanged += DevicesViewModel_PropertyChanged;
		// Polls every second, but only after SetSoftApSettings starts the task.
		_wifiMonitoringPeriodTask = new(TimeSpan.FromSeconds(1), UpdateCurrentConnectedSsid);
	}

	public string? SoftApSsid => _softApSettings?.Ssid;
	public string? SoftApPassword => _softApSettings?.Password;

	public string? CurrentConnectedSsid { get => GetValue<string>(); set => SetValue(value); }
	public bool ConnectionChanging { get => GetValue<bool>(); set => SetValue(value); }

	public bool IsConnectedToSoftApSsid => SoftApSsid != null && SoftApSsid == CurrentConnectedSsid;

	public bool ShouldDisconnectOnExit { get => GetValue<bool>(); set => SetValue(value); }

	/// <summary>
	/// True when the single selected device is online or is a web GUI device. It is false when no
	/// single device is selected.
	/// </summary>
	public bool IsOnline => (_devicesViewModel.SingleSelectedDevice?.IsOnline ?? false) || (_devicesViewModel.SingleSelectedDevice?.IsWebGui ?? false);
	public bool HasSoftAp
	{
		get
		{
			return _devicesViewModel.SingleSelectedDevice?.UseSoftApSettings != null;
		}
	}

	/// <summary>
	/// Stops polling before swapping the settings and restarts it only for non-null settings.
	/// Clearing the settings therefore leaves polling stopped.
	/// </summary>
	public async Task SetSoftApSettings(DeviceViewModel.SoftApSettings? softApSettings)
	{
		await _wifiMonitoringPeriodTask.Stop();
		_softApSettings = softApSettings;
		if (softApSettings != null)
		{
			await _wifiMonitoringPeriodTask.Start(true);
		}
		OnPropertyChanged(nameof(IsConnectedToSoftApSsid));
	}

	public async Task ToggleConnection()
	{
		await (IsConnectedToSoftApSsid ? Disconnect() : Connect());
		OnPropertyChanged(nameof(IsConnectedToSoftApSsid));
	}

	/// <summary>
	/// The warning dialog can be skipped by the caller or through a saved settings flag, and
	/// cancelling it returns without changing any state. After that, the method keeps retrying for
	/// as long as the user presses Retry in the failure dialog. Any other answer calls Disconnect,
	/// which restores the remembered SSID and clears the exit tracking.
	/// </summary>
	public async Task Connect(bool suppressDialog = false)
	{
		if (!suppressDialog)
		{
			var connectAnswer = await _dialogHelper.ShowTextDialogWithHideOption(new TextDialogWithHideOptions()
			{
				Title = _appLocalizer["Common.Connection"],
				Text = _appLocalizer["Common.WarningLoseInternetOnSoftApConnection"],
				ShowDoNotDisplayAnymore = true,
				DoNotDisplayAnymoreGet = settings => settings.AutoConfirmDialogWarnConnectSoftApLoseInternet,
				DoNotDisplayAnymoreSet = settings => settings.AutoConfirmDialogWarnConnectSoftApLoseInternet = true,
				ButtonYesText = _appLocalizer["Common.Ok"],
				ButtonCancelText = _appLocalizer["Common.Cancel"]
			});
			if (connectAnswer.Canceled || connectAnswer.ButtonCancelClicked)
			{
				return;
			}
		}
		// Set before the loop so that Disconnect, including the one reached from a failed attempt,
		// knows which network to go back to.
		_restoreSsid = CurrentConnectedSsid;
		ShouldDisconnectOnExit = true;
		_shouldDisconnectOnExitSource = _devicesViewModel.SingleSelectedDevice;
		while (!IsConnectedToSoftApSsid)
		{
			ConnectionChanging = true;
			await _wifiManager.ConnectToWifiNetwork(SoftApSsid!, SoftApPassword);
			ConnectionChanging = false;
			// Reads the SSID right after ConnectionChanging is cleared, so the loop condition sees
			// the result of this attempt without waiting for the poller.
			await UpdateCurrentConnectedSsid();
			if (!IsConnectedToSoftApSsid)
			{
				if (!(await _dialogHelper.ShowTextDialogWithHideOption(new TextDialogWithHideOptions()
				{
					Title = _appLocalizer["Common.ConnectionFailed"],
					Text = $"{_appLocalizer["Common.ConnectingSoftApFailed", SoftApSsid!, SoftApPassword!]}{Environment.NewLine}{_appLocalizer["Common.PressButtonForSoftAp"]}",
					ImageSrc = "devices/RMS-LOG-W-T10-D-enable-soft-ap.png",
					ShowDoNotDisplayAnymore = false,
					ButtonYesText = _appLocalizer["Common.Retry"],
					ButtonCancelText = _appLocalizer["Common.Cancel"]
				})).ButtonYesClicked)
				{
					await Disconnect();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Hands the remembered SSID to the Wi-Fi manager and then clears all exit tracking. The SSID
	/// is read again afterwards so the indicator reflects the new network.
	/// </summary>
	public async Task Disconnect()
	{
		ConnectionChanging = true;
		await _wifiManager.DisconnectCurrentNetwork(_restoreSsid);
		_restoreSsid = null;
		ShouldDisconnectOnExit = false;
		_shouldDisconnectOnExitSource = null;
		ConnectionChanging = false;
		await UpdateCurrentConnectedSsid();
	}

	/// <returns><see langword="true"/>: prevent navigation; <see langword="false"/>: navigation may continue</returns>
	public async Task<bool> ShouldPreventNavigation()
	{
		// Nothing is asked unless Connect set the exit flag and the soft AP network is still the
		// current one.
		if (!ShouldDisconnectOnExit || !IsConnectedToSoftApSsid)
		{
			return false;
		}
		var doDisconnect = false;
		var doLeave = true;
		// If the device that started the connection is no longer in the device list, it
		// disconnects without asking.
		if (!_devicesViewModel.Devices.Any(d => d == _shouldDisconnectOnExitSource))
		{
			doLeave = false;
			doDisconnect = true;
		}
		if (doLeave)
		{
			var answer = await _dialogHelper.ShowTextDialogWithHideOption(new TextDialogWithHideOptions()
			{
				Title = _appLocalizer["Common.Disconnect"],
				Text = _appLocalizer["Common.QuestionDisconnectSoftApOnLeave"],
				ShowDoNotDisplayAnymore = false,
				ButtonYesText = _appLocalizer["Common.Disconnect"],
				ButtonNoText = _appLocalizer["Common.StayConnected"],
				ButtonCancelText = _appLocalizer["Common.Cancel"]
			});
			// Cancelling blocks navigation and keeps the exit tracking, so the question is asked
			// again on the next attempt to leave. "Stay connected" lets navigation go on and stops
			// tracking.
			if (answer.Canceled || answer.ButtonCancelClicked)
			{
				return true;
			}
			if (answer.ButtonYesClicked)
			{
				doDisconnect = true;
			}
		}
		if (doDisconnect)
		{
			Disconnect();
		}
		ShouldDisconnectOnExit = false;
		_shouldDisconnectOnExitSource = null;
		return false;
	}

	/// <summary>
	/// Unsubscribes from the devices view model and disposes the polling task, so no tick runs
	/// against a disposed instance.
	/// </summary>
	public async ValueTask DisposeAsync()
	{
		Dispose();
		_devicesViewModel.PropertyChanged -= DevicesViewModel_PropertyChanged;
		await _wifiMonitoringPeriodTask.DisposeAsync();
	}

	private void DevicesViewModel_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		OnPropertyChanged(e.PropertyName);
	}

	private async Task UpdateCurrentConnectedSsid(CancellationToken cancellationToken = default)
	{
		// Skipped while a connect or disconnect is running, so a poll tick cannot publish an
		// intermediate SSID.
		if (ConnectionChanging)
		{
			return;
		}
		CurrentConnectedSsid = await _wifiManager.GetCurrentWifiSsid();
	}
}
