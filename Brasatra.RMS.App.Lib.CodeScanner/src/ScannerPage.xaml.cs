/*
 * A modal page that hosts the camera barcode view. The camera runs only while the page is shown,
 * and the page forwards close clicks and non-empty detections as events. The base CodeScanner.Scan
 * handles those events by popping the page and completing its result.
 */
using Brasatra.RMS.App.Lib.CodeScanner.Interfaces;
using Brasatra.RMS.App.Lib.Resources;

namespace Brasatra.RMS.App.Lib.CodeScanner;

public partial class ScannerPage : ICodeScannerPage
{
    public event EventHandler? OnCloseButtonClick;
    public event EventHandler<ICollection<string>>? OnBarcodesDetect;

    public ScannerPage(BarcodeScanning.CameraFacing cameraFacing, float requestZoomFactor)
    {
        // InitializeComponent creates cameraBarcodeReaderView, so the facing and zoom settings
        // must be applied after it.
        InitializeComponent();
        cameraBarcodeReaderView.CameraFacing = cameraFacing;
        cameraBarcodeReaderView.RequestZoomFactor = requestZoomFactor;
    }
   
    protected override void OnAppearing()
    {
        base.OnAppearing();
        SafeAreaEdges = SafeAreaEdges.All;
        cameraBarcodeReaderView.CameraEnabled = true;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        cameraBarcodeReaderView.CameraEnabled = false;
    }

    private void OnCloseButtonClicked(object? sender, EventArgs e)=>
        OnCloseButtonClick?.Invoke(this, EventArgs.Empty);
      

    private void CameraView_OnDetectionFinished(object sender, BarcodeScanning.OnDetectionFinishedEventArg e)
    {
        // An empty detection raises nothing; otherwise all raw values are sent as an array, and
        // Scan keeps only the first.
        if (e.BarcodeResults.Any())
            OnBarcodesDetect?.Invoke(this, e.BarcodeResults.Select(r => r.RawValue).ToArray());
    }
}
