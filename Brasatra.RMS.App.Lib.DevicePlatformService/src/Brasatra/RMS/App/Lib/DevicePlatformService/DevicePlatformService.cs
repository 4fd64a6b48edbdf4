/*
 * Reports which platform the app runs on, read from MAUI's DeviceInfo, and passes file saving,
 * file opening, URL opening and UI locking to the injected browser service. The virtual members
 * are defaults that subclasses can override: location always counts as enabled, opening location
 * settings does nothing, and the keep-screen-on handle does nothing.
 */
using System.Diagnostics;
using System.IO;
using Microsoft.Maui.Devices;
using Brasatra.RMS.App.Lib.BrowserService.Interfaces;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.Utilities.Assembly;

namespace Brasatra.RMS.App.Lib.DevicePlatformService;

internal class DevicePlatformService : IDevicePlatformService
{
    private readonly IBrowserService _browserService;

    public DevicePlatformService(IBrowserService browserService)
    {
        _browserService = browserService;
    }

    public bool IsAndroid => DeviceInfo.Current.Platform == DevicePlatform.Android;
    public bool IsIOS => DeviceInfo.Current.Platform == DevicePlatform.iOS;
    public bool IsWindows => DeviceInfo.Current.Platform == DevicePlatform.WinUI;
    public bool IsMobile => IsAndroid || IsIOS;

    /// <summary>
    /// True on Android or Windows, and on any platform while a debugger is attached, so iOS under a
    /// debugger also reports USB.
    /// </summary>
    public bool HasUsb => IsAndroid || IsWindows || Debugger.IsAttached;

    public string GetAppVersion()
    {
        return AssemblyVersion.GetAssemblyVersionString();
    }

    public virtual string GetCacheDirectory()
    {
        return Path.GetTempPath();
    }

    public virtual async Task OpenUrlInBrowser(string url)
    {
        // Passes "_blank" as the target, so the URL opens in a new browser tab or window.
        await _browserService.OpenUrl(url, "_blank");
    }

    public virtual Task<bool> IsLocationEnabled()
    {
        // Reports location as enabled without checking the device.
        return Task.FromResult(true);
    }

    public virtual Task OpenLocationSettings()
    {
        return Task.CompletedTask;
    }

    public virtual async Task<(bool? IsCompleted, string? FilePath, string? Exception)> SaveFile(string defaultName, Stream content)
    {
        return await _browserService.SaveFile(defaultName, content);
    }

    public virtual async Task<(string? FileName, byte[]? FileData)> OpenFile(ICollection<string>? acceptTypes = null)
    {
        return await _browserService.OpenFile(acceptTypes);
    }

    public virtual async Task LockUnlockUI(bool @lock)
    {
        await _browserService.LockUnlockUI(@lock);
    }

    public virtual Task<IDisposable> AcquireScreenKeepOn()
    {
        // Returns a handle with no action, so disposing it does nothing.
        return Task.FromResult<IDisposable>(new DisposeActionDisposable());
    }

    protected class DisposeActionDisposable : IDisposable
    {
        private readonly Action _disposeAction;
        public DisposeActionDisposable(Action disposeAction = default)
        {
            _disposeAction = disposeAction;
        }

        public void Dispose()
        {
            // When the action is null, which is the default, Dispose does nothing. Every call runs
            // the action again, because nothing guards against repeated disposal.
            _disposeAction?.Invoke();
        }
    }
}
