using Microsoft.Extensions.DependencyInjection;
using Brasatra.RMS.App.Lib.WifiManager.Interfaces;

namespace Brasatra.RMS.App.Host.Maui;

/// <summary>
/// Provides runtime services for the application.
/// </summary>
public partial class App : Application
{
    /// <summary>
    /// Initializes a new instance of the <see cref="App"/> class.
    /// </summary>
    public App()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Creates the application window.
    /// </summary>
    protected override Window CreateWindow(IActivationState? activationState)
    {
        var window = new Window(new MainPage())
        {
            Title = "RMS-App"
        };
        // Runs while the window is being torn down. Every exception is swallowed, so a failed
        // service lookup or disconnect never escapes the close.
        window.Destroying += async (s, e) =>
        {
            try
            {
                var wifi = activationState!.Context.Services.GetRequiredService<IWifiManager>();
                var current = await wifi.GetCurrentWifiSsid();
                // A null SSID means no connection; it compares as not true, so nothing is
                // disconnected. The prefix match ignores case.
                if (current?.StartsWith("RMS-LOG-W", StringComparison.OrdinalIgnoreCase) == true)
                {
                    await wifi.DisconnectCurrentNetwork(null);
                }
            }
            catch
            {
                // best-effort disconnect
            }
        };
        return window;
    }
}
