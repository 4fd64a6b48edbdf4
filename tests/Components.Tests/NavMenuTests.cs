/*
 * Renders the navigation menu and the main layout in a component test context seeded through the
 * app fixture, then drives them with clicks, pointer events and mocked JavaScript interop. The
 * first test saves two devices and renders the menu inside the layout. It checks that clicking a
 * device entry or the search item moves the NavigationManager to the matching URI. The second test
 * registers a code scanner whose permission check never finishes. It then checks that the settings
 * menu still opens and that a touch swipe opens the drawer once the browser reports its size.
 */
using Brasatra.RMS.App.Client.Components.Main;
using Brasatra.RMS.App.Client.Components.Navigation;
using Brasatra.RMS.App.Lib.CodeScanner.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor.Services;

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
        // Each entry shows the serial zero-padded to eight digits, so a serial of 4711 is matched
        // as "00004711".
        menu.FindAll("[data-testid=nav-device]").Single(e => e.TextContent.Contains($"{App.WifiLogger.Serial:00000000}")).Click();
        // The URI carries the serial without padding, as a query value.
        Assert.Equal($"http://localhost/device?serial={App.WifiLogger.Serial}", Get<NavigationManager>().Uri);

        menu.Find("[data-testid=nav-search]").Click();
        Assert.Equal("http://localhost/device/search", Get<NavigationManager>().Uri);
    }

    [Fact]
    public async Task TheLayoutsSettingsMenuOpensWhileTheCameraPermissionIsAskedAndASwipeOpensTheDrawer()
    {
        // Registered before rendering so the layout gets this scanner. The task from
        // CheckPermissions never completes, so the permission request stays pending for the whole
        // test.
        Services.AddSingleton<ICodeScanner>(new AskingCamera());
        // An empty body lets the layout render without page content.
        var layout = Render<MainLayout>(p => p.Add(l => l.Body, b => b.AddMarkupContent(0, "")));

        await layout.Find("[data-testid=swsettings] button").ClickAsync(new());
        Assert.Equal(6, layout.FindAll(".mud-menu-item").Count);

        // The browser reports the viewport's size after the swipe has ended.
        var size = JSInterop.Setup<BrowserWindowSize>("mudResizeListener.getBrowserWindowSize");
        // A 390-pixel rightward touch swipe, from x 10 to x 400 at the same height.
        await layout.Find(".mud-swipearea").PointerDownAsync(new() { ClientX = 10, ClientY = 100, PointerType = "touch" });
        await layout.Find(".mud-swipearea").PointerUpAsync(new() { ClientX = 400, ClientY = 100, PointerType = "touch" });
        // SetResult runs through the renderer's dispatcher so that any re-render it triggers
        // happens there.
        await layout.InvokeAsync(() => size.SetResult(new BrowserWindowSize { Width = 400, Height = 800 }));
        // Retried until it passes, because the drawer opens only after the size result has been
        // processed asynchronously.
        layout.WaitForAssertion(() => Assert.Contains("mud-drawer--open", layout.Find(".mud-drawer").ClassName));
    }

    /// <summary>A camera whose permission prompt is still open.</summary>
    private sealed class AskingCamera : ICodeScanner
    {
        public bool IsCodeScanningSupported => false;
        /// <summary>
        /// The completion source is never completed, so anything awaiting this task waits for good.
        /// </summary>
        public Task CheckPermissions() => new TaskCompletionSource().Task;
        public Task<string?> Scan() => Task.FromResult<string?>(null);
    }
}
