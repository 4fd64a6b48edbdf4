/*
 * Declares the contracts for platform-specific device features. The platform service covers
 * platform flags, app version, cache path, the browser, location, saving and opening files, UI
 * locking and keeping the screen on. A back-press interceptor pairs an ignore flag with an event,
 * and a USB notifier exposes an event plus a method that raises it.
 */
using Microsoft.Maui.Storage;

namespace Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces
{
    /// <summary>
    /// Common interface to get access to specific 
    /// functionality on the different platforms 
    /// </summary>
    public interface IDevicePlatformService
    {
        public bool IsAndroid { get; }

        public bool IsIOS { get; }

        public bool IsWindows { get; }

        public bool IsMobile { get; }

        public bool HasUsb { get; }

        string GetAppVersion();

        string GetCacheDirectory();

        Task OpenUrlInBrowser(string url);

        Task<bool> IsLocationEnabled();

        Task OpenLocationSettings();

        /// <summary>
        /// The tuple parts are all nullable; on Windows, Exception carries only an exception
        /// message, not the exception itself.
        /// </summary>
        Task<(bool? IsCompleted, string? FilePath, string? Exception)> SaveFile(string defaultName, Stream content);

        Task<(string? FileName, byte[]? FileData)> OpenFile(ICollection<string>? acceptTypes = null);

        Task LockUnlockUI(bool @lock);

        Task<IDisposable> AcquireScreenKeepOn();
    }

    public interface IBackPressInterceptor
    {
        event EventHandler OnIgnoredBackpress;

        /// <summary>
        /// While true, back presses are ignored and reported through BackpressIgnored.
        /// </summary>
        bool ShouldIgnoreBackpress { get; set; }
        void BackpressIgnored();
    }

    public interface IUsbDevicesChanged
    {
        event EventHandler OnUsbDevicesChanged;

        void RaiseOnUsbDevicesChanged();
    }
}
