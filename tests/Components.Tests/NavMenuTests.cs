using Brasatra.RMS.App.Client.Components.Navigation;
using Microsoft.AspNetCore.Components;

namespace Components.Tests;

public class NavMenuTests(AppFixture app) : AppTestContext(app)
{
    [Fact]
    public async Task ListsTheSavedDevicesAndOpensTheClickedOne()
    {
        await AddDevice(App.LanLogger);
        await AddDevice(App.WifiLogger);
        var menu = RenderInLayout<NavMenu>();

        Assert.Equal(2, menu.FindAll("[data-testid=nav-device]").Count);
        menu.FindAll("[data-testid=nav-device]").Single(e => e.TextContent.Contains($"{App.WifiLogger.Serial:00000000}")).Click();
        Assert.Equal($"http://localhost/device?serial={App.WifiLogger.Serial}", Get<NavigationManager>().Uri);

        menu.Find("[data-testid=nav-search]").Click();
        Assert.Equal("http://localhost/device/search", Get<NavigationManager>().Uri);
    }
}
