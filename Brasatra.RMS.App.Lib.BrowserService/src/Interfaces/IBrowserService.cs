namespace Brasatra.RMS.App.Lib.BrowserService.Interfaces;

/// <summary>
/// Browser-side helpers of the Blazor UI (JS interop through wwwroot/browserservice.js).
/// </summary>
public interface IBrowserService
{
    Task OpenUrl(string url, string target);

    /// <summary>
    /// Offers the content as a download; success is null because the browser does not tell whether
    /// the user kept the file.
    /// </summary>
    Task<(bool? success, string? path, string? message)> SaveFile(string fileName, Stream content);

    /// <summary>
    /// Lets the user pick one file; (null, null) when the picker is cancelled.
    /// </summary>
    Task<(string? fileName, byte[]? content)> OpenFile(ICollection<string>? acceptTypes);

    /// <summary>
    /// Passing true covers the page with an overlay that takes all input, false removes it.
    /// </summary>
    Task LockUnlockUI(bool @lock);
}
