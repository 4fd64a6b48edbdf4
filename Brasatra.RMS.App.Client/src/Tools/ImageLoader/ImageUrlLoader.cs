/*
 * Resolves image paths under the app's static content folder to URLs, checking once per URL
 * whether the image exists. The answer is cached in a static dictionary that all instances share.
 * On a known device platform the check looks in the app package's wwwroot. Otherwise it sends an
 * HTTP GET to the app's base URI. A missing image maps to a fallback: the generic undefined device
 * image for device lookups, or an empty string for GetImageUrl.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;
using Brasatra.RMS.App.Client.Interfaces.Tools;
using Brasatra.RMS.Utilities.TPL;

namespace Brasatra.RMS.App.Client.Tools.ImageLoader;

internal class ImageUrlLoader : IImageUrlLoader
{
    private static readonly object _locker = new object();
    private const string ImagesUrlBase = "_content/Brasatra.RMS.App.Client/images";
    /// <summary>
    /// The key is the requested URL, and the value is the URL to hand out, either itself or its
    /// fallback.
    /// </summary>
    private static readonly Dictionary<string, string> _verifiedUrls = new Dictionary<string, string>();
    private readonly NavigationManager _navigationManager;
    private readonly IDeviceInfo _deviceInfo;
    private readonly HttpClient _httpClient;
    private readonly IFileSystem _fileSystem;

    public ImageUrlLoader(NavigationManager navigationManager, IDeviceInfo? deviceInfo = null,
        HttpClient? httpClient = null, IFileSystem? fileSystem = null)
    {
        _navigationManager = navigationManager;
        // Each dependency falls back to the current MAUI instance when none is passed in.
        _deviceInfo = deviceInfo ?? DeviceInfo.Current;
        _httpClient = httpClient ?? new HttpClient();
        _fileSystem = fileSystem ?? FileSystem.Current;
    }

    public string GetImageUrl(string image)
    {
        return LoadImageUrl(image);
    }

    public string GetDeviceImageSmallUrl(string deviceName)
    {
        return LoadImageUrl("devices/" + deviceName + ".png",
            ImagesUrlBase + "/devices/undefined.png");
    }

    public string GetDeviceImageLargeUrl(string deviceName)
    {
        return LoadImageUrl("devices/" + deviceName + "-large.png",
            ImagesUrlBase + "/devices/undefined-large.png");
    }

    private string LoadImageUrl(string image, string undefinedImageUrl = "")
    {
        var url = ImagesUrlBase + "/" + image;
        return GetOrVerify(url, undefinedImageUrl);
    }

    private string GetOrVerify(string url, string undefinedImageUrl)
    {
        lock (_locker)
        {
            if (_verifiedUrls.TryGetValue(url, out var cachedUrl))
            {
                return cachedUrl;
            }

            // The check blocks the calling thread while it holds the lock, so concurrent callers
            // wait. A failed check is cached too, so later calls return the fallback without
            // checking again for the rest of the process.
            var urlExists = AsyncHelper.RunSync(() => VerifyUrl(url));
            _verifiedUrls[url] = urlExists ? url : undefinedImageUrl;
            return _verifiedUrls[url];
        }
    }

    private async Task<bool> VerifyUrl(string url)
    {
        // An unknown platform is taken as the web build, where images are served over HTTP.
        if (_deviceInfo.Platform != DevicePlatform.Unknown)
        {
            string fullFileName = Path.Combine("wwwroot", url);
            return await _fileSystem.AppPackageFileExistsAsync(fullFileName);
        }

        try
        {
            // TrimEnd avoids a double slash when BaseUri ends in '/'. Any network error counts as
            // "not found".
            var fullPath = _navigationManager.BaseUri.TrimEnd('/') + "/" + url;
            using HttpResponseMessage response =
                await _httpClient.GetAsync(fullPath, HttpCompletionOption.ResponseHeadersRead);
            return response.IsSuccessStatusCode;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
