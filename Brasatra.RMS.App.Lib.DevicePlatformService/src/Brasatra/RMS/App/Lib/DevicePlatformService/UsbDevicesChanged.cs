/*
 * Lets code raise OnUsbDevicesChanged, which notifies every subscriber with empty event args.
 */
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;

namespace Brasatra.RMS.App.Lib.DevicePlatformService;
internal class UsbDevicesChanged : IUsbDevicesChanged
{
    public event EventHandler OnUsbDevicesChanged;

    public void RaiseOnUsbDevicesChanged()
    {
        OnUsbDevicesChanged?.Invoke(this, EventArgs.Empty);
    }
}
