/*
 * Registers the device driver factory, device discovery and RF device controller as singletons.
 * Every consumer of one of these interfaces shares one instance.
 */
using Microsoft.Extensions.DependencyInjection;
using Brasatra.RMS.App.Lib.DeviceDriver.Discovery;
using Brasatra.RMS.App.Lib.DeviceDriver.Factory;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Brasatra.RMS.App.Lib.DeviceDriver.RmsRf;

namespace Brasatra.RMS.App.Lib.DeviceDriver.Extensions;

public static class ServiceCollectionExtensions
{
    public static void AddDeviceDriver(this IServiceCollection serviceCollection)
    {
        serviceCollection.AddSingleton<IDeviceDriverFactory, DeviceDriverFactory>();
        serviceCollection.AddSingleton<IDeviceDiscovery, DeviceDiscovery>();
        // The container resolves this controller's IDeviceDriverFactory constructor argument from
        // the registration above.
        serviceCollection.AddSingleton<IRmsRfDeviceController, RmsRfDeviceController>();
    }
}
