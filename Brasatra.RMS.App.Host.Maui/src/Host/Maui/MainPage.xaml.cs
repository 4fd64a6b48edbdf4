using Microsoft.UI.Xaml.Controls;

namespace Brasatra.RMS.App.Host.Maui;

/// <summary>
/// Represents the default page of the Maui Blazor web view front end.
/// </summary>
public partial class MainPage : ContentPage
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MainPage"/> class.
    /// </summary>
    public MainPage()
    {
        InitializeComponent();
        Loaded += MainPage_Loaded;
    }

    /// <inheritdoc/>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        SafeAreaEdges = SafeAreaEdges.All;
    }

    private async void MainPage_Loaded(object? sender, EventArgs e)
    {
        // The platform WebView2 is reached through the handler, which is attached by the time
        // Loaded fires.
        var webView = blazorWebView.Handler!.PlatformView as WebView2;
        // CoreWebView2 stays null until this completes, so the settings below must come after it.
        await webView!.EnsureCoreWebView2Async();
        var coreSettings = webView.CoreWebView2!.Settings;
        // Zoom gestures and browser shortcuts are turned off so the embedded interface behaves
        // like an app rather than a browser tab.
        coreSettings.IsZoomControlEnabled = false;
        coreSettings.AreBrowserAcceleratorKeysEnabled = false;
    }
}
