using Brasatra.RMS.App.Lib.BrasatraLiveQrCode.Model;

namespace Brasatra.RMS.App.Lib.BrasatraLiveQrCode;

public static class QrCodeParser
{
    /// <summary>
    /// Reads "&lt;device name&gt;-&lt;serial&gt;", the device's soft-AP SSID (e.g. "RMS-LOG-W-T10-D-12345").
    /// Null when there is no name or the part after the last dash is not a serial number.
    /// </summary>
    public static QrCodeContent? ParseQrCode(string text)
    {
        var trimmed = text.Trim();
        var dash = trimmed.LastIndexOf('-');
        if (dash <= 0 || !uint.TryParse(trimmed[(dash + 1)..], System.Globalization.NumberStyles.None, null, out var serial))
        {
            return null;
        }

        return new QrCodeContent { Device = trimmed[..dash], Serial = serial };
    }
}
