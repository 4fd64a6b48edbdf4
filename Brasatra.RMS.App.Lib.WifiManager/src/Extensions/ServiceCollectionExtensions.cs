#if ANDROID
	global using PLATFORM = Brasatra.RMS.App.Lib.WifiManager.Platforms.Android.WifiManager;
#endif

#if IOS || MACCATALYST
	global using PLATFORM = Brasatra.RMS.App.Lib.WifiManager.Platforms.iOS.WifiManager;
#endif

#if WINDOWS
	global using PLATFORM = Brasatra.RMS.App.Lib.WifiManager.Platforms.Windows.WifiManager;
#endif

using Microsoft.Extensions.DependencyInjection;
using Brasatra.RMS.App.Lib.WifiManager.Interfaces;

namespace Brasatra.RMS.App.Lib.WifiManager.Extensions;

public static class ServiceCollectionExtensions
{
	public static void AddWifiManagerCommon(this IServiceCollection serviceCollection)
	{
	}

	public static void AddWifiManager(this IServiceCollection serviceCollection)
	{
		serviceCollection.AddWifiManagerCommon();
#if ANDROID || IOS || MACCATALYST || WINDOWS
		serviceCollection.AddSingleton<IWifiManager, PLATFORM>();
#endif
	}
}
