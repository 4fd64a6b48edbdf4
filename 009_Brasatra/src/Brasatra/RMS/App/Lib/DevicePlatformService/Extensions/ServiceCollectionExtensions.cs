using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.App.Lib.DevicePlatformService.Platforms.Windows;
using Microsoft.Extensions.DependencyInjection;

namespace Brasatra.RMS.App.Lib.DevicePlatformService.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static void AddPlatformService(this IServiceCollection serviceCollection)
        {
            // Transient, so every resolution gets a new platform service instance.
            serviceCollection.AddTransient<IDevicePlatformService, WinPlatformService>();
            // Singletons, so all consumers share one interceptor state and one USB change event
            // source.
            serviceCollection.AddSingleton<IBackPressInterceptor, BackPressInterceptor>();
            serviceCollection.AddSingleton<IUsbDevicesChanged, UsbDevicesChanged>();
        }
    }
}
