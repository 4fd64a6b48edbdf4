/*
 * Contract for finding RMS devices by scanning a port type or by probing one address.
 */
using wDevicePortable.Driver;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Interfaces
{
    public interface IDeviceDiscovery
    {
        Task DiscoverRmsDevice(Type portType, string portAddress = null, Action<IRmsDevice, UdpDiscoveryAnswer> onDeviceDiscovered = null);

        Task<IRmsDevice> DiscoverySingleRmsDevice(Type portType, string portAddress);
    }
}
