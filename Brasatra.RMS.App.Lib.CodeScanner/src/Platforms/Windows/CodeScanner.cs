/*
 * Provides the Windows scanner, which counts as supported only when camera permission is granted
 * and a video capture device exists; each scan opens a new page on the back camera with a zoom
 * factor of 1.0.
 */
#pragma warning disable CS0618
#pragma warning disable CS0168

using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.Utilities.TPL;
using Windows.Devices.Enumeration;

namespace Brasatra.RMS.App.Lib.CodeScanner.Platforms.Windows;
internal class CodeScanner : Brasatra.RMS.App.Lib.CodeScanner.CodeScanner
{
    public CodeScanner(IBackPressInterceptor backPressInterceptor) : base(backPressInterceptor)
    {
    }

    public override bool IsCodeScanningSupported {
        get {
            // IsCameraPermissionGranted stays false until CheckPermissions has run, and && skips
            // the device query when permission is missing; every read enumerates the devices
            // again.
            return IsCameraPermissionGranted && IsCameraAvailable();
        }
    }

    protected override BarcodeScanning.CameraFacing GetCameraLocation() => BarcodeScanning.CameraFacing.Back;
    protected override Page GetScannerPage() => new ScannerPage(GetCameraLocation(), 1.0f);


    /// <summary>
    /// Runs the async device enumeration through AsyncHelper.RunSync so that a property getter can
    /// return a plain bool.
    /// </summary>
    private static bool IsCameraAvailable()
    {
        return AsyncHelper.RunSync(async () =>
        {
            var availableCameras = await DeviceInformation.FindAllAsync(DeviceClass.VideoCapture);

            return availableCameras.Count != 0;
        });
    }

   
}
