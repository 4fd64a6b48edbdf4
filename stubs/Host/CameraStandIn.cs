// Stand-in for the camera QR scanner (004 Platforms/Windows/CodeScanner with its MAUI scanner page):
// scanning is supported only when the setting "Camera:Text" gives the text the camera reads.
using Brasatra.RMS.App.Lib.CodeScanner.Interfaces;

namespace Brasatra.RMS.App.StandIn.Host;

public sealed class CameraStandIn(IConfiguration configuration) : ICodeScanner
{
    private string? Text => configuration["Camera:Text"];

    public bool IsCodeScanningSupported { get; private set; }

    public Task CheckPermissions()
    {
        IsCodeScanningSupported = !string.IsNullOrEmpty(Text);
        return Task.CompletedTask;
    }

    public Task<string?> Scan() => Task.FromResult(Text);
}
