/*
 * Searches the network for RMS devices through the discovery service, using the auto-closing TCP
 * driver type and passing the optional parameter through unchanged. Each device that discovery
 * reports through the callback is wrapped with its UDP discovery answer and no soft-AP settings,
 * then raised as found.
 */
using System.Threading.Tasks;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Client.ViewModel.Device.Search.Base;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using wDevicePortable.Driver;
using wDeviceWin.PortDrivers;
using MudBlazor;


namespace Brasatra.RMS.App.Client.ViewModel.Device.Search
{
	public class SearchNetworkViewModel : BaseSearchViewModel<string>
	{
		private readonly IDeviceDiscovery _deviceDiscovery;
		public SearchNetworkViewModel(
			DevicesViewModel devicesViewModel,
			DevicesMeasureHistoryViewModel measureHistory,
			IDialogService dialogService,
			IDeviceDiscovery deviceDiscovery
		) : base(devicesViewModel, measureHistory, dialogService)
		{
			_deviceDiscovery = deviceDiscovery;
		}


		public override async Task StartSearch(string? parameter = null)
		{
			await _deviceDiscovery.DiscoverRmsDevice(typeof(TCPAsync_AutoClose), parameter,
				(dev, udpDiscoveryAnswer) =>
				{
					RaiseDeviceFound(new DeviceViewModel(dev, MeasureHistory,
						softApSettings: null,
						udpDiscoveryAnswer: udpDiscoveryAnswer));
				});
		}
	}
}
