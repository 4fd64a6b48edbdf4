// Stand-in for 009's Windows platform service (Platforms/Windows/WinPlatformService.cs, kept out of this
// machine's build), which MauiProgram's AddPlatformService registers on the Windows host this program stands
// in for: it reports the Windows platform (so the search page offers USB) and hands every other member to the
// platform service that AddPlatformService registered here.
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;

namespace Brasatra.RMS.App.StandIn.Host;

public sealed class WindowsPlatformStandIn(IDevicePlatformService platform) : IDevicePlatformService
{
    public bool IsAndroid => false;
    public bool IsIOS => false;
    public bool IsWindows => true;
    public bool IsMobile => false;
    public bool HasUsb => true;

    public string GetAppVersion() => platform.GetAppVersion();
    public string GetCacheDirectory() => platform.GetCacheDirectory();
    public Task OpenUrlInBrowser(string url) => platform.OpenUrlInBrowser(url);
    public Task<bool> IsLocationEnabled() => platform.IsLocationEnabled();
    public Task OpenLocationSettings() => platform.OpenLocationSettings();
    public Task<(bool? IsCompleted, string? FilePath, string? Exception)> SaveFile(string defaultName, Stream content) => platform.SaveFile(defaultName, content);
    public Task<(string? FileName, byte[]? FileData)> OpenFile(ICollection<string>? acceptTypes = null) => platform.OpenFile(acceptTypes);
    public Task LockUnlockUI(bool @lock) => platform.LockUnlockUI(@lock);
    public Task<IDisposable> AcquireScreenKeepOn() => platform.AcquireScreenKeepOn();

    /// <summary>
    /// Puts the stand-in in place of the registered platform service, with the same lifetime.
    /// </summary>
    public static void Register(IServiceCollection services)
    {
        var registered = services.Last(d => d.ServiceType == typeof(IDevicePlatformService));
        services.Remove(registered);
        services.Add(new ServiceDescriptor(typeof(IDevicePlatformService), provider => new WindowsPlatformStandIn(
            (IDevicePlatformService)ActivatorUtilities.CreateInstance(provider, registered.ImplementationType!)), registered.Lifetime));
    }
}
