/*
 * Bridges the app to JavaScript in the page through IJSRuntime, and each method calls one function
 * on the page's rmsBrowserService object. Saving streams the content to the page. Opening a file
 * takes two calls: the picker returns the chosen name, then a second call hands over the picked
 * file as a stream. Locking the UI is a single toggle.
 */
using Brasatra.RMS.App.Lib.BrowserService.Interfaces;
using Brasatra.RMS.Utilities.File;
using Microsoft.JSInterop;

namespace Brasatra.RMS.App.Lib.BrowserService;

internal class BrowserService : IBrowserService
{
    private readonly IJSRuntime _jsRuntime;

    public BrowserService(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public async Task OpenUrl(string url, string target)
    {
        await _jsRuntime.InvokeVoidAsync("rmsBrowserService.openUrl", url, target);
    }

    public async Task<(bool? success, string? path, string? message)> SaveFile(string fileName, Stream content)
    {
        try
        {
            // leaveOpen: true keeps the caller's stream open after the reference is disposed, so
            // the caller still owns it.
            using var streamReference = new DotNetStreamReference(content, leaveOpen: true);
            await _jsRuntime.InvokeVoidAsync("rmsBrowserService.saveFile", fileName, streamReference);
            // Success stays null when the call returned without a JSException; only a JavaScript
            // failure gives false plus its message.
            return (null, fileName, null);
        }
        catch (JSException ex)
        {
            return (false, fileName, ex.Message);
        }
    }

    public async Task<(string? fileName, byte[]? content)> OpenFile(ICollection<string>? acceptTypes)
    {
        // Each accepted type goes through FormatFileExtensions, OfType<string> drops nulls, and
        // the rest are comma-joined; a null collection yields an empty accept string.
        var accept = string.Join(",", acceptTypes?.Select(at => at.FormatFileExtensions(true)).OfType<string>() ?? []);
        var fileName = await _jsRuntime.InvokeAsync<string?>("rmsBrowserService.pickFile", accept);
        // A null name means no file was picked, so the second call is never made.
        if (fileName is null)
        {
            return (null, null);
        }

        // The picked file comes over as a stream, so files larger than one interop message fit.
        await using var fileReference = await _jsRuntime.InvokeAsync<IJSStreamReference>("rmsBrowserService.takePickedFile");
        // The read limit is set to the file's own reported Length, so the whole file can be read.
        await using var fileStream = await fileReference.OpenReadStreamAsync(fileReference.Length);
        using var memoryStream = new MemoryStream();
        await fileStream.CopyToAsync(memoryStream);
        return (fileName, memoryStream.ToArray());
    }

    public async Task LockUnlockUI(bool @lock)
    {
        await _jsRuntime.InvokeVoidAsync("rmsBrowserService.lockUnlockUI", @lock);
    }
}
