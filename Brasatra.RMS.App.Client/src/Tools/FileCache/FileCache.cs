/*
 * Keeps files under the platform's cache directory, with every file name taken as relative to it.
 * FileExists and OpenFile resolve the same combined path. WriteFile creates missing directories
 * and writes through a part file. DownloadFileToCache streams an HTTP response body into
 * WriteFile. The assembly attribute opens internals to the unit-test assembly.
 */
using System.Runtime.CompilerServices;
using Brasatra.RMS.App.Client.Interfaces.Tools.FileCache;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;

[assembly: InternalsVisibleTo("Brasatra.RMS.App.Client.Tests.UnitTests")]



namespace Brasatra.RMS.App.Client.Tools.FileCache;

public class FileCache : IFileCache
{
    private readonly IDevicePlatformService _devicePlatformService;
    private readonly HttpClient _httpClient;

    public FileCache(IDevicePlatformService devicePlatformService, HttpClient httpClient)
    {
        _devicePlatformService = devicePlatformService;
        _httpClient = httpClient;
    }

    public bool FileExists(string fileName)
    {
        var fullFileName = Path.Combine(_devicePlatformService.GetCacheDirectory(), fileName);
        return File.Exists(fullFileName);
    }

    public Stream OpenFile(string fileName)
    {
        var fullFileName = Path.Combine(_devicePlatformService.GetCacheDirectory(), fileName);
        // OpenRead throws when the file is missing, so callers check FileExists first.
        return File.OpenRead(fullFileName);
    }

    public async Task WriteFile(string fileName, Stream data)
    {
        var fullFileName = Path.Combine(_devicePlatformService.GetCacheDirectory(), fileName);
        var directory = Path.GetDirectoryName(fullFileName);
        // Creating the folder first lets nested names such as "A/B/file" be written to a new
        // cache.
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory!);
        }

        // The data goes to a part file that takes the file's name only once the copy is complete,
        // so a copy that fails midway leaves no truncated file under that name.
        var partFileName = fullFileName + ".part";
        await using (var stream = File.Open(partFileName, FileMode.Create))
        {
            await data.CopyToAsync(stream);
        }
        // overwrite replaces an older cached copy of the same name.
        File.Move(partFileName, fullFileName, overwrite: true);
    }

    public async Task DownloadFileToCache(string sourceUrl, string fileName)
    {
        using HttpResponseMessage response =
            await _httpClient.GetAsync(sourceUrl, HttpCompletionOption.ResponseHeadersRead);
        // A non-success status throws here, before anything is written to the cache.
        response.EnsureSuccessStatusCode();

        await using var contentStream = await response.Content.ReadAsStreamAsync();
        await WriteFile(fileName, contentStream);
    }
}
