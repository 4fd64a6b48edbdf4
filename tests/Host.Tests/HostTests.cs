/*
 * Builds the host with Program.Build on a loopback address with a system-chosen port and a temp
 * data folder, then starts it. It fetches the root document and static assets from several
 * libraries over HTTP. The document must contain the app element and a "type":"server" entry, and
 * each asset must return success.
 */
namespace Host.Tests;

public class HostTests
{
    [Fact]
    public async Task ServesTheHostDocumentAndTheLibrariesStaticAssets()
    {
        var data = Directory.CreateTempSubdirectory("rms-host-");
        await using var app = Program.Build(["--urls", "http://127.0.0.1:0", "--applicationName", "Host", "--DataFolder", data.FullName]);
        await app.StartAsync();
        // Port 0 was requested, so the real address is taken from the started app's URLs.
        using var http = new HttpClient { BaseAddress = new Uri(app.Urls.First()) };

        var document = await http.GetStringAsync("/");
        Assert.Contains("<div id=\"app\">", document);
        Assert.Contains("\"type\":\"server\"", document);
        foreach (var asset in new[]
                 {
                     "_content/MudBlazor/MudBlazor.min.js", "_content/Brasatra.RMS.App.Client/css/app.css",
                     "_content/Brasatra.RMS.App.Lib.Charts/js/rms.chart.js", "_content/Brasatra.RMS.App.Lib.BrowserService/browserservice.js",
                 })
            Assert.True((await http.GetAsync(asset)).IsSuccessStatusCode, asset);
        // Stops the host before await using disposes it.
        await app.StopAsync();
    }
}
