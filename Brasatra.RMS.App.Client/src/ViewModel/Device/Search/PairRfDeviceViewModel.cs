/*
 * Runs the pairing of a single RF device through the shared RF controller and exposes its progress
 * as a status text key, an SVG icon and an image flag for the view. SetRespondPairing is the
 * single switch: it drops all controller event handlers, decides whether pairing may run, and
 * reattaches the handlers only when it does. The controller's init, added and failed events move
 * the status through steps 2 and 3. Each of the added and failed handlers calls
 * SetRespondPairing(false) and only then sets its final status. A separate method opens the
 * firmware restore dialog and waits for it to close.
 */
using System;
using System.Threading.Tasks;
using wDevicePortable.Driver;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Brasatra.RMS.Utilities.TPL;
using Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;
using MudBlazor;
using Brasatra.RMS.App.Client.Dialog;


namespace Brasatra.RMS.App.Client.ViewModel.Device.Search
{
	public class PairRfDeviceViewModel : BaseViewModel
	{
		readonly IRmsRfDeviceController _rf;
		readonly IDialogService _dialogService;
		readonly DevicesViewModel _devicesViewModel;

		readonly DevicesMeasureHistoryViewModel _measureHistory;

		public PairRfDeviceViewModel(IRmsRfDeviceController rf,
			IDialogService dialogService,
			DevicesViewModel devicesViewModel,
			DevicesMeasureHistoryViewModel measureHistory)
		{
			_rf = rf;
			_dialogService = dialogService;
			_devicesViewModel = devicesViewModel;
			_measureHistory = measureHistory;
		}

		public string? StatusTextKey
		{
			get => GetValue<string>();
			set => SetValue(value);
		}

		public string? StatusIcon
		{
			get => GetValue<string>();
			set => SetValue(value);
		}

		public bool ShowPairingImages
		{
			get => GetValue<bool>();
			set => SetValue(value);
		}

		public bool HasStepStatus
		{
			get
			{
				// Concatenation turns two nulls into an empty string, so this is true as soon as
				// either the key or the icon holds visible text.
				return !string.IsNullOrWhiteSpace(StatusTextKey + StatusIcon);
			}
		}

		public bool SearchInProgress
		{
			get => GetValue<bool>();
			set => SetValue(value);
		}

		public async Task SetRespondPairing(bool pairingEnabled)
		{
			ClearStepStatus();
			// Detaching first means repeated calls never attach a handler twice, and a disabling
			// call leaves no handler attached.
			_rf.DeviceInitReceived -= RmsRfDeviceController_DeviceInitReceived;
			_rf.DeviceAdded -= RmsRfDeviceController_DeviceAdded;
			_rf.DevicePairingFailed -= RmsRfDeviceController_DevicePairingFailed;

			// Only one paired device is allowed. For example, with one device already paired, a
			// request to enable is forced to false, the warning is shown, and the controller is
			// told not to respond.
			if (pairingEnabled && _rf.PairedDevices.Count > 0)
			{
				pairingEnabled = false;
				SetStep1WarnOnlyOneDevice();
			}

			// A stopped controller is restarted only when pairing will actually be enabled, and
			// before the respond flag is set on it.
			if (!_rf.Running && pairingEnabled)
			{
				await _rf.Restart();
			}

			_rf.SetRespondPairing(pairingEnabled);
			SearchInProgress = pairingEnabled;
			// The warning set above survives a disabled outcome, because ClearStepStatus has
			// already run by this point.
			if (pairingEnabled)
			{
				SetStep1PressKey();
				_rf.DeviceInitReceived += RmsRfDeviceController_DeviceInitReceived;
				_rf.DeviceAdded += RmsRfDeviceController_DeviceAdded;
				_rf.DevicePairingFailed += RmsRfDeviceController_DevicePairingFailed;
			}
		}

		public async Task OpenRestoreFirmwareDialog()
		{
			var parameters = new DialogParameters<RestoreRfFirmwareDialog>();
			var options = new DialogOptions
			{
				BackgroundClass = "blur-background-dialog",
				BackdropClick = false,
			};

			// The title is empty. The cast below assumes the rendered dialog instance is a
			// RestoreRfFirmwareDialog.
			IDialogReference dialogRef = await _dialogService.ShowAsync<RestoreRfFirmwareDialog>(string.Empty, parameters, options);
			RestoreRfFirmwareDialog dialogComponent = (RestoreRfFirmwareDialog)dialogRef.Dialog!;

			// Completes when the dialog's own close button is pressed. The dialog result covers
			// any other way of closing it, and either one ends the wait.
			TaskCompletionSource<bool> dialogCloseOrResult = new TaskCompletionSource<bool>();
			dialogComponent.OnCloseClick = () =>
			{
				dialogCloseOrResult.SetResult(false);
			};

			await Task.WhenAny(
				dialogCloseOrResult.Task,
				dialogRef.Result);
			// Closing explicitly also covers the close-button path, which does not close the
			// dialog by itself.
			dialogRef.Close();
		}

		private void RmsRfDeviceController_DeviceInitReceived(object? sender, EventArgs eventArgs)
		{
			SetStep2WaitInit();
		}

		private void RmsRfDeviceController_DevicePairingFailed(object? sender, EventArgs eventArgs)
		{
			// Blocks the event handler until pairing is switched off. The failure status must come
			// after that call, because SetRespondPairing clears the step status first.
			AsyncHelper.RunSync(async () =>
			{
				await SetRespondPairing(false);
				SetStep2Failed();
			});
		}

		private void RmsRfDeviceController_DeviceAdded(object? sender, int serial)
		{
			_ = _rf.PairedDevices.TryGetValue(serial, out RmsRfDevice? dev);
			// The view model is built from the controller's paired-device entry for the reported
			// serial, with no soft-AP settings and no UDP discovery answer.
			DeviceViewModel devVm = new DeviceViewModel(dev!,
				_measureHistory,
				softApSettings: null,
				udpDiscoveryAnswer: null);

			// The device is added to the list before pairing is switched off and the success
			// status is shown. As on failure, the status has to follow SetRespondPairing because
			// that call clears it.
			AsyncHelper.RunSync(async () =>
			{
				await _devicesViewModel.AddDevice(devVm);
				await SetRespondPairing(false);
				SetStep3Success();
			});
		}

		private void ClearStepStatus()
		{
			StatusTextKey = null;
			StatusIcon = null;
			ShowPairingImages = false;
		}

		private void SetStep1PressKey()
		{
			StatusTextKey = "RfPairing.Step1PressKey";
			StatusIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M12,2C6.47,2,2,6.47,2,12c0,5.53,4.47,10,10,10s10-4.47,10-10C22,6.47,17.53,2,12,2z M12,20c-4.42,0-8-3.58-8-8 c0-4.42,3.58-8,8-8s8,3.58,8,8C20,16.42,16.42,20,12,20z\"/></g>";
			ShowPairingImages = true;
		}

		private void SetStep1WarnOnlyOneDevice()
		{
			StatusTextKey = "RfPairing.Step1WarnOnlyOneDevice";
			StatusIcon = "<path d=\"M1 21h22L12 2 1 21zm12-3h-2v-2h2v2zm0-4h-2v-4h2v4z\"/>";
			ShowPairingImages = false;
		}

		private void SetStep2WaitInit()
		{
			StatusTextKey = "RfPairing.Step2WaitInit";
			StatusIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M12,2C6.47,2,2,6.47,2,12c0,5.53,4.47,10,10,10s10-4.47,10-10C22,6.47,17.53,2,12,2z M12,20c-4.42,0-8-3.58-8-8 c0-4.42,3.58-8,8-8s8,3.58,8,8C20,16.42,16.42,20,12,20z\"/></g>";
			ShowPairingImages = false;
		}

		private void SetStep2Failed()
		{
			StatusTextKey = "RfPairing.SetStep2Failed";
			StatusIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zM4 12c0-4.42 3.58-8 8-8 1.85 0 3.55.63 4.9 1.69L5.69 16.9C4.63 15.55 4 13.85 4 12zm8 8c-1.85 0-3.55-.63-4.9-1.69L18.31 7.1C19.37 8.45 20 10.15 20 12c0 4.42-3.58 8-8 8z\"/>";
			ShowPairingImages = false;
		}

		private void SetStep3Success()
		{
			StatusTextKey = "RfPairing.Step3Paired";
			StatusIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8zm4.59-12.42L10 14.17l-2.59-2.58L6 13l4 4 8-8z\"/>";
			ShowPairingImages = false;
		}
	}
}
