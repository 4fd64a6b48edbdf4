/*
 * Renders the device page of a saved Wi-Fi logger through the app's layout. One test navigates
 * through every category and checks that the dynamic component of each one renders. The other
 * opens the page directly on MeasureChart before the device is selected, and checks that the page
 * shows that category and the URI keeps it.
 */
using System.Runtime.ExceptionServices;
using Brasatra.RMS.App.Client.Pages.Device;
using Microsoft.AspNetCore.Components;

namespace Components.Tests;

public class DevicePageTests(AppFixture app) : AppTestContext(app)
{
    [Fact]
    public async Task EveryTabOfASavedLoggerRenders()
    {
        var device = await AddDevice(App.WifiLogger);
        var page = RenderInLayout<DevicePage>($"device?serial={device.Serial}");

        foreach (var tab in new[] { "DeviceManager", "MeasureChart", "Properties", "Logfile", "Adjust", "Connection" })
        {
            // Navigation runs on the renderer's dispatcher, as it does in the app.
            await page.InvokeAsync(() => Get<NavigationManager>().NavigateTo($"device?serial={device.Serial}&selectedCategory={tab}"));
            page.WaitForAssertion(() => Assert.Equal(tab, page.FindComponent<DynamicComponent>().Instance.Type.Name));
        }
        // A render exception does not fail WaitForAssertion by itself, so it is rethrown here with
        // its original stack.
        if (Renderer.UnhandledException.IsCompleted)
            ExceptionDispatchInfo.Throw(await Renderer.UnhandledException);
    }

    [Fact]
    public async Task APageOpenedOnACategoryOfTheDeviceShowsIt()
    {
        var device = await AddDevice(App.WifiLogger);
        // As on Back from another page: the device is not selected yet, and only a selected device has a measurement page.
        var page = RenderInLayout<DevicePage>($"device?serial={device.Serial}&selectedCategory=MeasureChart");

        page.WaitForAssertion(() => Assert.Equal("MeasureChart", page.FindComponent<DynamicComponent>().Instance.Type.Name));
        Assert.EndsWith("selectedCategory=MeasureChart", Get<NavigationManager>().Uri);
    }
}
