namespace Brasatra.RMS.Utilities.File;

public static class FileExtensionsHelper
{
    /// <summary>
    /// Turns a picker pattern such as "*.bin" (or "bin", ".bin") into ".bin"; without the dot
    /// "bin", with the wildcard "*.bin". Null for an empty pattern.
    /// </summary>
    public static string? FormatFileExtensions(this string? extension, bool withDot = true, bool withWildcard = false)
    {
        var ext = extension?.Trim().TrimStart('*', '.');
        if (string.IsNullOrEmpty(ext))
            return null;
        return (withWildcard ? "*" : string.Empty) + (withDot || withWildcard ? "." : string.Empty) + ext;
    }
}
