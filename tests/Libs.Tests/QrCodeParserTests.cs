/*
 * Checks that QrCodeParser takes the text before the final hyphen as the device name and the
 * number after it as the serial. Text missing either part gives null.
 */
using Brasatra.RMS.App.Lib.BrasatraLiveQrCode;

public class QrCodeParserTests
{
    [Fact]
    public void ParsesDeviceNameAndSerial()
    {
        var content = QrCodeParser.ParseQrCode("RMS-LOG-W-T10-D-12345");

        Assert.Equal("RMS-LOG-W-T10-D", content?.Device);
        Assert.Equal(12345u, content?.Serial);
    }

    [Theory]
    [InlineData("RMS-LOG-W-D")]
    [InlineData("-12345")]
    public void RejectsMalformedText(string text)
    {
        Assert.Null(QrCodeParser.ParseQrCode(text));
    }
}
