/*
 * Drives the Adjust component for a saved Wi-Fi logger. It reads a measurement so the measure
 * points exist, types a reference of 21.5, acquires one point (the count moves from 0/ to 1/), and
 * runs the adjustment until the user-adjust text shows 21.5. ClickWhenEnabled waits for each
 * button to become enabled before clicking it.
 */
using Brasatra.RMS.App.Client.Components.Device.Adjust;
using Brasatra.RMS.App.Client.ViewModel.Device;

namespace Components.Tests;

public class AdjustTests(AppFixture app) : AppTestContext(app)
{
    [Fact]
    public async Task AcquiresAPointAndAdjustsTheLogger()
    {
        var device = await AddDevice(App.WifiLogger);
        await Get<DevicesViewModel>().SelectDevicesBySerial(device.Serial);
        // The measure points come from the measure history, which the device page's polling fills.
        Assert.NotNull(await device.ReadMeasureData());
        var adjust = RenderInLayout<Adjust>();
        adjust.WaitForAssertion(() => Assert.StartsWith("0/", adjust.Find("[data-testid=acquired-info]").TextContent));

        adjust.Find("input[data-testid=reference-input]").Change("21.5");
        await ClickWhenEnabled(adjust, "acquire-button");
        adjust.WaitForAssertion(() => Assert.StartsWith("1/", adjust.Find("[data-testid=acquired-info]").TextContent));

        await ClickWhenEnabled(adjust, "adjust-button");
        adjust.WaitForAssertion(() => Assert.Contains("21.5", adjust.Find("[data-testid=user-adjust]").TextContent));
    }

    /// <summary>The buttons stay disabled while the adjust information is read.</summary>
    private static async Task ClickWhenEnabled(IRenderedComponent<Adjust> adjust, string testId)
    {
        // The button is found again after the wait, because a re-render may replace the element
        // found earlier.
        adjust.WaitForAssertion(() => Assert.False(adjust.Find($"[data-testid={testId}]").HasAttribute("disabled")));
        await adjust.Find($"[data-testid={testId}]").ClickAsync(new());
    }
}
