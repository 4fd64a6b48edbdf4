/*
 * Registers the Windows code scanner as the app's ICodeScanner, after running the shared
 * registration step, whose body is empty.
 */
using Microsoft.Extensions.DependencyInjection;
using Brasatra.RMS.App.Lib.CodeScanner.Interfaces;
using Brasatra.RMS.App.Lib.CodeScanner.Platforms.Windows;

namespace Brasatra.RMS.App.Lib.CodeScanner.Extensions;
public static class ServiceCollectionExtensions
{
    public static void AddCodeScannerCommon(this IServiceCollection serviceCollection)
    {

    }
    public static void AddCodeScanner(this IServiceCollection serviceCollection)
    {
        AddCodeScannerCommon(serviceCollection);

        // As a singleton, every consumer shares one scanner and the permission flag that
        // CheckPermissions stores on it.
        serviceCollection.AddSingleton<
            ICodeScanner,
            Platforms.Windows.CodeScanner>();
    }
}
