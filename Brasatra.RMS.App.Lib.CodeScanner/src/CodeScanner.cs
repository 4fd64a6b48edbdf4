using Brasatra.RMS.App.Lib.CodeScanner.Interfaces;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;

namespace Brasatra.RMS.App.Lib.CodeScanner;

internal abstract class CodeScanner : ICodeScanner
{
    private readonly IBackPressInterceptor _backPressInterceptor;

    protected CodeScanner(IBackPressInterceptor backPressInterceptor)
    {
        _backPressInterceptor = backPressInterceptor;
    }

    public abstract bool IsCodeScanningSupported { get; }
    protected bool IsCameraPermissionGranted { get; private set; }

    /// <summary>
    /// Only reads the current status and never prompts. Any status other than Granted, such as
    /// Denied or Limited, leaves the flag false.
    /// </summary>
    public async Task CheckPermissions()
    {
        var cameraPermissionStatus = await Permissions.CheckStatusAsync<Permissions.Camera>();
        IsCameraPermissionGranted = cameraPermissionStatus == PermissionStatus.Granted;
    }

    protected abstract BarcodeScanning.CameraFacing GetCameraLocation();
    protected abstract Page GetScannerPage();

    public async Task<string> Scan()
    {
        var scannerPage = GetScannerPage();
        // Subclasses must return a page that implements ICodeScannerPage, because the handlers
        // below are attached through this cast.
        var scannerPageInterface = scannerPage as ICodeScannerPage;

        // Four events can end the scan. TrySetResult lets only the first one set the result, and
        // later ones are ignored; the page is popped only once.
        var resultWaiter = new TaskCompletionSource<string>();
        var popped = 0;

        // Back presses now raise OnIgnoredBackpress instead of navigating, so going back ends the
        // scan through the handler below. Both are undone when the scan ends.
        var shouldIgnoreBackpress = _backPressInterceptor.ShouldIgnoreBackpress;
        _backPressInterceptor.ShouldIgnoreBackpress = true;

        EventHandler onIgnoredBackpress = async (sender, eventArgs) =>
        {
            await TryingToPop();
            resultWaiter.TrySetResult(null);
        };
        _backPressInterceptor.OnIgnoredBackpress += onIgnoredBackpress;

        scannerPageInterface.OnCloseButtonClick += async (sender, eventArgs) =>
        {
            await TryingToPop();
            resultWaiter.TrySetResult(null);
        };

        scannerPage.NavigatedFrom += async (_, _) =>
        {
            await TryingToPop();
            resultWaiter.TrySetResult(null);
        };

        scannerPageInterface.OnBarcodesDetect += async (_, scannedTexts) =>
        {
            await TryingToPop();
            resultWaiter.TrySetResult(scannedTexts.First());
        };

        // Waits, checking every 10 ms, until the interceptor finishes handling a back press, then
        // pops the modal on the main thread, unless an earlier event has popped it already (the pop
        // itself raises NavigatedFrom, and the camera may report several detections).
        async Task TryingToPop()
        {
            if (Interlocked.Exchange(ref popped, 1) == 1)
            {
                return;
            }

            while(_backPressInterceptor.IgnoringBackpress == true)
            {
                await Task.Delay(10);
            }
            await MainThread.InvokeOnMainThreadAsync(async () => await Application.Current.Windows[0].Page.Navigation.PopModalAsync());
        }

        await MainThread.InvokeOnMainThreadAsync(async () => await Application.Current.Windows[0].Page.Navigation.PushModalAsync(scannerPage));

        // Completes with null when the user cancels, presses back or leaves the page. Otherwise it
        // holds the first code read.
        var result = await resultWaiter.Task;
        _backPressInterceptor.OnIgnoredBackpress -= onIgnoredBackpress;
        _backPressInterceptor.ShouldIgnoreBackpress = shouldIgnoreBackpress;
        return result;
    }
}
