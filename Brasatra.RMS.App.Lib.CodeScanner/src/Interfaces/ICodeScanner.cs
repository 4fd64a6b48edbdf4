/*
 * Callers check permissions, then support, then call Scan, which yields the first code or null.
 */
namespace Brasatra.RMS.App.Lib.CodeScanner.Interfaces;

public interface ICodeScanner
{
    bool IsCodeScanningSupported { get; }
    Task CheckPermissions();
    Task<string?> Scan();
}
