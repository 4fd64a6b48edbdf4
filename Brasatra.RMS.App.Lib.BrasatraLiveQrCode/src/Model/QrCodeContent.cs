namespace Brasatra.RMS.App.Lib.BrasatraLiveQrCode.Model;

/// <summary>
/// Device name (e.g. "RMS-LOG-W-T10-D") and serial number read from a device's QR code.
/// </summary>
public class QrCodeContent
{
    public string Device { get; set; } = string.Empty;
    public uint Serial { get; set; }
}
