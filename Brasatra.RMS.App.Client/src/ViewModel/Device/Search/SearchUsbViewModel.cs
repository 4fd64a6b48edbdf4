/*
 * Searches for devices over USB. StartSearch asks the discovery service for RMS devices using the
 * FTDI USB port driver and raises DeviceFound for each one reported, wrapped in a DeviceViewModel
 * with the shared measure history.
 */
using MudBlazor;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureHistory;
using Brasatra.RMS.App.Client.ViewModel.Device.Search.Base;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Brasatra.RMS.App.Lib.DeviceDriver.Rms;
using wDeviceWin.PortDrivers;
using wDevicePortable.Driver;
using wDevicePortable.Driver.USBInterface;

namespace Brasatra.RMS.App.Client.ViewModel.Device.Search;

public class SearchUsbViewModel : BaseSearchViewModel<string>
{
    private readonly IDeviceDiscovery _deviceDiscovery;

    public SearchUsbViewModel(DevicesViewModel devicesViewModel, DevicesMeasureHistoryViewModel measureHistory, IDialogService dialogService, IDeviceDiscovery deviceDiscovery) 
        : base(devicesViewModel, measureHistory, dialogService)
    {
        _deviceDiscovery = deviceDiscovery;
    }

    public override async Task StartSearch(string? parameter = null)
    {
        // The string parameter is not used; null is passed as the discovery target and no soft AP
        // settings are attached to the view model.
        await _deviceDiscovery.DiscoverRmsDevice(typeof(USB_FTDIAsync_AutoClose), null, (dev, udpDiscoveryAnswer) =>
        {
            RaiseDeviceFound(new DeviceViewModel(dev, MeasureHistory, null, udpDiscoveryAnswer));
        });
    }
}
