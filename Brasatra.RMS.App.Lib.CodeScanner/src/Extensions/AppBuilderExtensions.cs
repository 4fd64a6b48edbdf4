/*
 * Registers the BarcodeScanning library with the MAUI app builder and returns the same builder for
 * chaining.
 */
using BarcodeScanning;

namespace Brasatra.RMS.App.Lib.CodeScanner.Extensions;

public static class AppBuilderExtensions
{
    public static MauiAppBuilder UseCodeScanner(this MauiAppBuilder mauiAppBuilder)
    {
        mauiAppBuilder.UseBarcodeScanning();
        return mauiAppBuilder;
    }

}
