/*
 * Runs the WinUI side of the MAUI host. It sizes the main window, then on launch watches serial
 * devices and passes their add, remove and update events to the IUsbDevicesChanged service, at
 * most once per second. The watcher is stopped after its first enumeration and restarted once,
 * because both handlers detach themselves.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Platform;
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Markup;
using Brasatra.RMS.App.Host.Maui;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Windows.Devices.Enumeration;
using Windows.Devices.SerialCommunication;
using Windows.Foundation;
using Windows.Graphics;

namespace Brasatra.RMS.App.WinUI;

public partial class App : MauiWinUIApplication, IXamlMetadataProvider
{
    private IUsbDevicesChanged _usbDevicesChanged;

    /// <summary>
    /// MinValue lets the first device event always pass the one-second check.
    /// </summary>
    private DateTime _lastUsbDevicesChanged = DateTime.MinValue;

    public App()
    {
        InitializeComponent();

        // Set window size to 1280x1024 (width x height)
        WindowHandler.Mapper.AppendToMapping<IWindow, IWindowHandler>("IWindow", delegate (IWindowHandler handler, IWindow _)
        {
            AppWindow appWindow = handler.PlatformView.GetAppWindow();
            appWindow.Resize(new SizeInt32(1280, 1024));
        });
    }

    protected override void OnLaunched(LaunchActivatedEventArgs args)
    {
        base.OnLaunched(args);

        _usbDevicesChanged = IPlatformApplication.Current.Services.GetService<IUsbDevicesChanged>();

        DeviceWatcher watcher = DeviceInformation.CreateWatcher(SerialDevice.GetDeviceSelector());
        TypedEventHandler<DeviceWatcher, object> onStopped = null;
        // Runs only after the first stop, restarting the watcher so it keeps reporting changes.
        onStopped = delegate
        {
            watcher.Stopped -= onStopped;
            watcher.Start();
        };
        watcher.Stopped += onStopped;
        TypedEventHandler<DeviceWatcher, object> onEnumerationCompleted = null;
        // Stops the watcher once its initial enumeration is done, which triggers the restart
        // above.
        onEnumerationCompleted = delegate
        {
            watcher.EnumerationCompleted -= onEnumerationCompleted;
            watcher.Stop();
        };
        watcher.EnumerationCompleted += onEnumerationCompleted;
        watcher.Updated += delegate
        {
            OnWatcher();
        };
        watcher.Added += delegate
        {
            OnWatcher();
        };
        watcher.Removed += delegate
        {
            OnWatcher();
        };
        watcher.Start();
    }

    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();

    private void OnWatcher()
    {
        // The timestamp moves only when an event is raised. Events at 0.0s, 0.4s and 1.2s raise at
        // 0.0s and 1.2s and drop the one at 0.4s.
        if ((DateTime.Now - _lastUsbDevicesChanged).TotalSeconds < 1.0)
        {
            return;
        }

        _lastUsbDevicesChanged = DateTime.Now;
        _usbDevicesChanged?.RaiseOnUsbDevicesChanged();
    }
}
