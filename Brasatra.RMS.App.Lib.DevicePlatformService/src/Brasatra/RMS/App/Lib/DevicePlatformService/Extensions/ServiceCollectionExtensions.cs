using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
#if WINDOWS
using Brasatra.RMS.App.Lib.DevicePlatformService.Platforms.Windows;
#endif
using Microsoft.Extensions.DependencyInjection;

namespace Brasatra.RMS.App.Lib.DevicePlatformService.Extensions
{
    public static class ServiceCollectionExtensions
    {
        public static void AddPlatformService(this IServiceCollection serviceCollection)
        {
            // Transient, so every resolution gets a new platform service instance.
#if WINDOWS
            serviceCollection.AddTransient<IDevicePlatformService, WinPlatformService>();
#else
            serviceCollection.AddTransient<IDevicePlatformService, DevicePlatformService>();
#endif
            // Singletons, so all consumers share one interceptor state and one USB change event
            // source.
            serviceCollection.AddSingleton<IBackPressInterceptor, BackPressInterceptor>();
            serviceCollection.AddSingleton<IUsbDevicesChanged, UsbDevicesChanged>();
        }
    }
}
