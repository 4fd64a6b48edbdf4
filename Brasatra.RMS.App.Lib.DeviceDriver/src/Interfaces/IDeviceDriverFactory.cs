/*
 * Creates an RMS device driver for a port type and address, optionally tuned to firmware and
 * property ids.
 */
namespace Brasatra.RMS.App.Lib.DeviceDriver.Interfaces
{
    public interface IDeviceDriverFactory
    {
        IRmsDevice CreateRmsDevice(Type portType, string portAddress, int? firmwareId = null, int propertyId = 1);
    }
}
