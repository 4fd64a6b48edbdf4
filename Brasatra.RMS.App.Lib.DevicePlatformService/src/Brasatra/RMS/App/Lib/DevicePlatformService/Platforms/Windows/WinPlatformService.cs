/*
 * Windows implementation of the device platform service, built on the shared DevicePlatformService
 * base. It overrides the cache path, browser opening, file saving and file opening using MAUI and
 * CommunityToolkit APIs. The injected browser service only reaches the base, since the browser
 * override here calls MAUI's Browser directly.
 */
using CommunityToolkit.Maui.Storage;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.App.Lib.BrowserService.Interfaces;
using Brasatra.RMS.Utilities.Extensions;
using Brasatra.RMS.Utilities.File;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Storage;

namespace Brasatra.RMS.App.Lib.DevicePlatformService.Platforms.Windows
{
    class WinPlatformService : DevicePlatformService
    {
        public WinPlatformService(IBrowserService browserService) : base(browserService) { }
              
        public override string GetCacheDirectory()
        {
            return FileSystem.CacheDirectory;
        }

        public override async Task OpenUrlInBrowser(string url)
        {
            await Browser.Default.OpenAsync(url);
        }

        public override async Task<(bool? IsCompleted, string? FilePath, string? Exception)> SaveFile(string defaultName, Stream content)
        {
            var result = await FileSaver.Default.SaveAsync(defaultName, content);
            // IsSuccessful becomes IsCompleted, and a missing exception yields a null message.
            return (result.IsSuccessful, result.FilePath, result.Exception?.Message);
        }

        public override async Task<(string? FileName, byte[]? FileData)> OpenFile(ICollection<string>? acceptTypes = null)
        {
            PickOptions? pickOptions = null;

            // With null or empty acceptTypes, pickOptions stays null and no type filter is set;
            // otherwise only a WinUI entry is built, passing each type through
            // FormatFileExtensions(true).
            if (acceptTypes?.Count > 0)
            {
                pickOptions = new()
                {
                    FileTypes = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>?>
                    {
                        { DevicePlatform.WinUI, acceptTypes.Select(at => at.FormatFileExtensions(true)) }
                    })
                };
            }

            var file = await FilePicker.Default.PickAsync(pickOptions);
            if (file is null)
            {
                // A cancelled pick returns (null, null).
                return (null, null);
            }

            var fileName = file.FileName;
            await using var fileStream = await file.OpenReadAsync();

            // Reads the whole file into memory, using the stream length cast to int as the byte
            // count.
            var bytes = await fileStream.ReadBytesAsync((int)fileStream.Length);
            return (fileName, bytes);
        }
    }
}
