/*
 * Finds a device by scanning a code instead of searching the network. An empty scan, content that
 * does not parse as a QR code, or content without soft-AP settings each end the search silently
 * with no device raised. Otherwise a driver is created for the gateway IP over the auto-closing
 * TCP driver type, its identify data is restored from the code, and the device is raised with the
 * SSID and password.
 */
using System.Threading.Tasks;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Client.ViewModel.Device.Search.Base;
using Brasatra.RMS.App.Lib.CodeScanner.Interfaces;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using wDevicePortable.Driver.Identify;
using wDeviceWin.PortDrivers;
using Brasatra.RMS.App.Lib.DeviceDriver.Rms;
using MudBlazor;
using Brasatra.RMS.App.Lib.BrasatraLiveQrCode;
using Brasatra.RMS.App.Lib.BrasatraLiveQrCode.Model;


namespace Brasatra.RMS.App.Client.ViewModel.Device.Search
{
	public class SearchQrCodeViewModel : BaseSearchViewModel<string>
	{
		readonly ICodeScanner _codeScanner;
		readonly IDeviceDriverFactory _deviceDriverFactory;

		public SearchQrCodeViewModel(
			DevicesViewModel devicesViewModel,
			DevicesMeasureHistoryViewModel measureHistory,
			IDialogService dialogService,
			ICodeScanner codeScanner,
			IDeviceDriverFactory deviceDriverFactory
		) : base(devicesViewModel, measureHistory, dialogService)
		{
			_codeScanner = codeScanner;
			_deviceDriverFactory = deviceDriverFactory;
		}

		public override async Task StartSearch(string? parameter = null)
		{
			string? scanResult = await _codeScanner.Scan();
			if (string.IsNullOrWhiteSpace(scanResult))
			{
				return;
			}

			QrCodeContent? qrCodeContent = QrCodeParser.ParseQrCode(scanResult);
			if (qrCodeContent is null)
			{
				return;
			}

			SoftApSettings? softApSettings = GetSoftApSettingsByBrasatraLiveQrScanResult(qrCodeContent);
			if (softApSettings is null)
			{
				return;
			}

			var dev = _deviceDriverFactory.CreateRmsDevice(
				typeof(TCPAsync_AutoClose),
				softApSettings.GatewayIp,
				(int)softApSettings.FirmwareID,
				1);

			// Only the firmware id and the serial come from the code. Every other identify field
			// is fixed at 1.
			RmsDeviceIdentify identify = new()
			{
				Identify = new IdentifyData
				{
					IdentifyFormat = 1,
					FirmwareId = softApSettings.FirmwareID,
					FactoryId = 1,
					PropertyId = 1,
					StatusId = 1,
				},
				Serial = softApSettings.DeviceSerial,
			};

			// Identify data is restored on the driver before it is wrapped in the view model that
			// is raised.
			dev.RestoreIdentify(identify);

			var deviceVm = new DeviceViewModel(dev, this.MeasureHistory,
				new DeviceViewModel.SoftApSettings(
					softApSettings.SSID,
					softApSettings.Password),
				null);

			this.RaiseDeviceFound(deviceVm);
		}
	}
}
