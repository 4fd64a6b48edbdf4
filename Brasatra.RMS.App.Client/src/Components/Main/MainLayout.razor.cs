/*
 * Renders the app's outer layout in code: theme, popover, dialog and snackbar providers, then an
 * error boundary around a MudLayout that holds a small-screen header, a swipeable drawer with the
 * navigation menu, and the page body. Opened holds the drawer's open state, and every change to it
 * goes through its setter. While the drawer is open, the setter has the back-press interceptor
 * hold back presses and report them, and that report closes the drawer. The menu button, swipes,
 * navigation, added devices and viewport breakpoint changes all set Opened; some act only at Sm or
 * smaller and some only above it. OnInitializedAsync builds the extra menu data before the first
 * render, OnAfterRenderAsync subscribes to language, viewport and device events once, and
 * DisposeAsync removes those subscriptions.
 */
using MudBlazor;
using Brasatra.RMS.App.Client.Components.CategoryMenu;
using Brasatra.RMS.App.Client.Components.Navigation;
using Brasatra.RMS.App.Client.Model;
using Brasatra.RMS.App.Client.Theme;
using Brasatra.RMS.App.Client.Tools.Firmware;
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Extras;
using Brasatra.RMS.App.Client.Interfaces.Tools.Dialog;
using Brasatra.RMS.App.Client.Tools.Permissions;
using Brasatra.RMS.App.Lib.CodeScanner.Interfaces;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.App.Lib.Resources;
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Brasatra.RMS.App.Client.Components.Main;

/// <summary>
/// Implements IAsyncDisposable because removing the viewport subscription is an awaited call, and
/// the layout must also detach its handlers from injected services that can outlive it.
/// </summary>
public class MainLayout : LayoutComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Raw SVG path markup passed as the Icon of the header button that toggles the drawer.
    /// </summary>
    const string MenuIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M3 18h18v-2H3v2zm0-5h18v-2H3v2zm0-7v2h18V6H3z\"/>";

    /// <summary>
    /// Raw SVG path markup for the icon of the settings MudMenu that lists the extra category
    /// entries.
    /// </summary>
    const string SettingsIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19.43 12.98c.04-.32.07-.64.07-.98 0-.34-.03-.66-.07-.98l2.11-1.65c.19-.15.24-.42.12-.64l-2-3.46c-.09-.16-.26-.25-.44-.25-.06 0-.12.01-.17.03l-2.49 1c-.52-.4-1.08-.73-1.69-.98l-.38-2.65C14.46 2.18 14.25 2 14 2h-4c-.25 0-.46.18-.49.42l-.38 2.65c-.61.25-1.17.59-1.69.98l-2.49-1c-.06-.02-.12-.03-.18-.03-.17 0-.34.09-.43.25l-2 3.46c-.13.22-.07.49.12.64l2.11 1.65c-.04.32-.07.65-.07.98 0 .33.03.66.07.98l-2.11 1.65c-.19.15-.24.42-.12.64l2 3.46c.09.16.26.25.44.25.06 0 .12-.01.17-.03l2.49-1c.52.4 1.08.73 1.69.98l.38 2.65c.03.24.24.42.49.42h4c.25 0 .46-.18.49-.42l.38-2.65c.61-.25 1.17-.59 1.69-.98l2.49 1c.06.02.12.03.18.03.17 0 .34-.09.43-.25l2-3.46c.12-.22.07-.49-.12-.64l-2.11-1.65zm-1.98-1.71c.04.31.05.52.05.73 0 .21-.02.43-.05.73l-.14 1.13.89.7 1.08.84-.7 1.21-1.27-.51-1.04-.42-.9.68c-.43.32-.84.56-1.25.73l-1.06.43-.16 1.13-.2 1.35h-1.4l-.19-1.35-.16-1.13-1.06-.43c-.43-.18-.83-.41-1.230-.71l-.91-.7-1.06.43-1.27.51-.7-1.21 1.08-.84.89-.7-.14-1.13c-.03-.31-.05-.54-.05-.74s.02-.43.05-.73l.14-1.13-.89-.7-1.08-.84.7-1.21 1.27.51 1.04.42.9-.68c.43-.32.84-.56 1.25-.73l1.06-.43.16-1.13.2-1.35h1.39l.19 1.35.16 1.13 1.06.43c.43.18.83.41 1.23.71l.91.7 1.06-.43 1.27-.51.7 1.21-1.07.85-.89.7.14 1.13zM12 8c-2.21 0-4 1.79-4 4s1.79 4 4 4 4-1.79 4-4-1.79-4-4-4zm0 6c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2z\"/>";

    /// <summary>
    /// Emitted as markup on every render of the layout. In the mobile-menu-table rules, max-width 0
    /// together with the fixed table layout lets cells shrink below their content width, so long
    /// text is clipped with an ellipsis instead of widening the row.
    /// </summary>
    const string LayoutStyle =
        "<style>\r\n\r\n" +
        "    .mobile-menu-table {\r\n" +
        "        width: 100%;\r\n" +
        "        table-layout: fixed;\r\n" +
        "        text-align: center;\r\n" +
        "    }\r\n\r\n" +
        "        .mobile-menu-table td {\r\n" +
        "            width: 16%;\r\n" +
        "            text-overflow: ellipsis;\r\n" +
        "            max-width: 0;\r\n" +
        "            overflow: hidden;\r\n" +
        "            font-size: smaller;\r\n" +
        "        }\r\n\r\n" +
        "    .form-select {\r\n" +
        "        background-color: #003466ff;\r\n" +
        "        border: 1px #003466ff;\r\n" +
        "    }\r\n\r\n" +
        "</style>\r\n\r\n";

    /// <summary>
    /// Middle header cell between the menu button and the settings menu; width 100% makes it take
    /// all the width the two icon cells leave.
    /// </summary>
    const string TitleCell = "<td style=\"width:100%;text-align:center\"><span style=\"border-bottom:solid 1px var(--mud-palette-error);font-size:x-large\">RMS-APP</span></td>";

    [Inject]
    IStringLocalizer<Lib.Resources.App> Localize { get; set; } = null;

    [Inject]
    DeviceInfoFile DeviceInfoFile { get; set; } = null;

    [Inject]
    Model.SettingsData Settings { get; set; } = null;

    [Inject]
    DevicesViewModel DevicesViewModel { get; set; } = null;

    [Inject]
    SwipeAreaViewModel SwipeAreaViewModel { get; set; } = null;

    [Inject]
    IBrowserViewportService BrowserViewportService { get; set; } = null;

    [Inject]
    IBackPressInterceptor BackPressInterceptor { get; set; } = null;

    [Inject]
    NavigationManager Navigation { get; set; }

    [Inject]
    IDialogHelper DialogHelper { get; set; } = null;

    [Inject]
    ICodeScanner CodeScanner { get; set; } = null;

    [Inject]
    PermissionChecker PermissionChecker { get; set; } = null;

    /// <summary>
    /// Assigned in OnInitializedAsync; RenderExtraMenuItems walks its Entries, each giving a Key
    /// for OnExtraSelected and a TextKey for the localized item text.
    /// </summary>
    CategoryMenuExtraData CategoryMenuExtraData;

    /// <summary>
    /// Backing field for Opened; DisposeAsync reads Opened through the property, but the field is
    /// what the drawer's Open parameter ultimately reflects.
    /// </summary>
    bool _opened;
    private bool Opened
    {
        get
        {
            return _opened;
        }
        set
        {
            _opened = value;

            if (_opened)
            {
                // While the drawer is open the interceptor is told to ignore back presses, and
                // OnIgnoredBackpress then closes the drawer instead of leaving the page.
                BackPressInterceptor.ShouldIgnoreBackpress = true;

                // Removing before adding keeps exactly one handler attached when Opened is set to
                // true repeatedly, so one back press raises one close.
                BackPressInterceptor.OnIgnoredBackpress -= OnIgnoredBackpress;
                BackPressInterceptor.OnIgnoredBackpress += OnIgnoredBackpress;
            }
            else
            {

                // Closing hands back presses to normal handling again and detaches the handler.
                BackPressInterceptor.ShouldIgnoreBackpress = false;
                BackPressInterceptor.OnIgnoredBackpress -= OnIgnoredBackpress;
            }
        }
    }

    /// <summary>
    /// Identifies this layout's viewport subscription so DisposeAsync removes exactly that one.
    /// </summary>
    Guid SubscriberId = Guid.NewGuid();

    /// <summary>
    /// The providers sit outside the ErrorBoundary, so theme, popovers, dialogs and snackbars stay
    /// in place when the boundary swaps the layout for ErrorContentView.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudThemeProvider>(0);
        builder.AddComponentParameter(1, "Theme", ZallelorTheme.Instance);
        builder.CloseComponent();
        builder.OpenComponent<MudPopoverProvider>(2);
        builder.CloseComponent();
        builder.OpenComponent<MudDialogProvider>(3);
        builder.CloseComponent();
        builder.OpenComponent<MudSnackbarProvider>(4);
        builder.CloseComponent();
        builder.AddMarkupContent(5, LayoutStyle);
        builder.OpenComponent<ErrorBoundary>(6);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)RenderLayout);
        builder.AddAttribute(8, "ErrorContent", (RenderFragment<Exception>)(exception => errorBuilder =>
        {
            errorBuilder.OpenComponent<ErrorContentView>(0);
            errorBuilder.AddComponentParameter(1, "Exception", exception);
            errorBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequence numbers restart at 0 in each fragment method because each RenderFragment writes its
    /// own frame range.
    /// </summary>
    void RenderLayout(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudLayout>(0);
        builder.AddComponentParameter(1, "Class", "mud-theme-secondary");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)RenderLayoutContent);
        builder.CloseComponent();
    }

    void RenderLayoutContent(RenderTreeBuilder builder)
    {
        // The header is hidden at Md and larger, because Invert reverses MudHidden. It is only
        // shown on SmAndDown viewports, where the drawer is not kept open.
        builder.OpenComponent<MudBreakpointProvider>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(providerBuilder =>
        {
            providerBuilder.OpenComponent<MudHidden>(0);
            providerBuilder.AddComponentParameter(1, "Breakpoint", Breakpoint.SmAndDown);
            providerBuilder.AddComponentParameter(2, "Invert", true);
            providerBuilder.AddAttribute(3, "ChildContent", (RenderFragment)RenderMobileMenu);
            providerBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // touch-action:pan-y leaves vertical scrolling to the browser, so horizontal gestures
        // reach OnSwipeEnded.
        builder.OpenComponent<MudSwipeArea>(2);
        builder.AddComponentParameter(3, "OnSwipeEnd", EventCallback.Factory.Create<SwipeEventArgs>(this, OnSwipeEnded));
        builder.AddComponentParameter(4, "Style", "touch-action:pan-y");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderSwipeAreaContent);
        builder.CloseComponent();
    }

    void RenderMobileMenu(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "table");
        builder.AddAttribute(1, "style", "background-color:var(--mud-palette-primary)");
        builder.OpenElement(2, "tr");

        builder.OpenElement(3, "td");
        builder.OpenComponent<MudIconButton>(4);
        builder.AddComponentParameter(5, "Icon", MenuIcon);
        builder.AddComponentParameter(6, "Color", Color.Inherit);
        // ToggleDrawer only flips Opened; the drawer gets the new value from the re-render Blazor
        // performs after an EventCallback on this component.
        builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleDrawer));
        builder.AddComponentParameter(8, "Class", "mx-2");
        builder.CloseComponent();
        builder.CloseElement();

        builder.AddMarkupContent(9, TitleCell);

        builder.OpenElement(10, "td");
        builder.OpenComponent<MudMenu>(11);
        builder.AddComponentParameter(12, "data-testid", "swsettings");
        builder.AddComponentParameter(13, "Icon", SettingsIcon);
        builder.AddComponentParameter(14, "Color", Color.Inherit);
        builder.AddAttribute(15, "ChildContent", (RenderFragment)RenderExtraMenuItems);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    void RenderExtraMenuItems(RenderTreeBuilder builder)
    {
        // CategoryMenuExtraData is assigned in OnInitializedAsync before the scanner permission
        // check is awaited, so it is set before the first render.
        foreach (var extraEntry in CategoryMenuExtraData.Entries)
        {
            builder.OpenComponent<MudMenuItem>(0);
            builder.AddComponentParameter(1, "Style", "white-space:nowrap;");
            // Each foreach iteration has its own extraEntry variable in C#, so every item's click
            // passes its own key.
            builder.AddComponentParameter(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnExtraSelected(extraEntry.Key)));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                // The text is looked up at render time, so a re-render after a language change
                // shows the new language.
                itemBuilder.AddContent(0, (string)Localize[extraEntry.TextKey]);
            }));
            builder.CloseComponent();
        }
    }

    void RenderSwipeAreaContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDrawer>(0);
        builder.AddComponentParameter(1, "Elevation", 1);
        builder.AddComponentParameter(2, "Color", Color.Primary);
        builder.AddComponentParameter(3, "Open", Opened);
        // Two-way binding: when the drawer reports an open-state change, the value goes through
        // the Opened setter so the back-press handling follows.
        builder.AddComponentParameter(4, "OpenChanged", EventCallback.Factory.Create<bool>(this, value => { Opened = value; }));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(drawerBuilder =>
        {
            drawerBuilder.OpenComponent<NavMenu>(0);
            // NavMenu reports navigation here so the drawer can close on small viewports.
            drawerBuilder.AddComponentParameter(1, "OnNavigationChanged", EventCallback.Factory.Create(this, OnNavigationChanged));
            drawerBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudMainContent>(6);
        builder.AddComponentParameter(7, "Class", "mud-theme-primary");
        builder.AddComponentParameter(8, "Style", "padding-top:0px");
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            // Body is the routed page this layout wraps.
            contentBuilder.AddContent(0, Body);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Checks run in order: disabled swipe area, then viewport, then direction. Example: at Xs with
    /// the drawer closed, a left-to-right swipe opens it, while a right-to-left swipe does nothing
    /// because the drawer is already closed.
    /// </summary>
    async void OnSwipeEnded(SwipeEventArgs swipeEventArgs)
    {
        if (SwipeAreaViewModel.SwipeAreaDisabled)
        {
            return;
        }

        var currentBreakpoint = await BrowserViewportService.GetCurrentBreakpointAsync();
        // Above Sm the viewport subscription opens the drawer, so swipes are ignored there.
        if (currentBreakpoint > Breakpoint.Sm)
        {
            return;
        }

        if ((swipeEventArgs.SwipeDirection == SwipeDirection.LeftToRight && !Opened)
            || (swipeEventArgs.SwipeDirection == SwipeDirection.RightToLeft && Opened))
        {
            ToggleDrawer();
            // The swipe callback rendered when this method reached the await, before the toggle.
            _ = InvokeAsync(StateHasChanged);
        }
    }

    private void ToggleDrawer()
    {
        Opened = !Opened;
    }

    /// <summary>
    /// Raised by the interceptor, not by a Blazor event callback, so nothing re-renders the layout
    /// unless StateHasChanged is called here.
    /// </summary>
    private void OnIgnoredBackpress(object sender, EventArgs eventArgs)
    {
        Opened = false;
        StateHasChanged();
    }

    private void OnExtraSelected(object key)
    {
        // Keys of any other type are ignored.
        if (key is not DefaultCategoryMenuExtra.DefaultExtraCategory defaultExtraCategory)
        {
            return;
        }

        // Swiping is re-enabled before HandleDefault is given the category and the
        // NavigationManager.
        SwipeAreaViewModel.EnableSwipe();

        DefaultCategoryMenuExtra.HandleDefault(defaultExtraCategory, Navigation);
    }

    /// <summary>
    /// Closes the drawer after navigation only at Sm or smaller; on wider viewports it stays as it
    /// is. InvokeAsync is needed because the code after the await may run outside the renderer's
    /// context.
    /// </summary>
    async void OnNavigationChanged()
    {
        if (Opened && await BrowserViewportService.GetCurrentBreakpointAsync() <= Breakpoint.Sm)
        {
            Opened = false;
            _ = InvokeAsync(StateHasChanged);
        }
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // The menu data is created before the scanner permission check, because the first render
        // does not wait until this check completes.
        CategoryMenuExtraData = DefaultCategoryMenuExtra.CreateDefault(Localize);

        await CodeScanner.CheckPermissions();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        // Subscriptions are made once, after the first render; each event is first unsubscribed so
        // a handler is never attached twice.
        if (firstRender)
        {

            Settings.LanguageChanged -= OnLanguageChanged;
            Settings.LanguageChanged += OnLanguageChanged;

            // fireImmediately runs the callback at once with the current breakpoint, so a viewport
            // above Sm opens the drawer on load. Later widening opens it again, while narrowing
            // never closes it here.
            await BrowserViewportService.SubscribeAsync(SubscriberId, eventArgs => { if (eventArgs.Breakpoint > Breakpoint.Sm) { Opened = true; StateHasChanged(); } }, fireImmediately: true);

            DevicesViewModel.DeviceAdded -= OnDevicesViewModelDeviceAdded;
            DevicesViewModel.DeviceAdded += OnDevicesViewModelDeviceAdded;

            // When the permission check returns true, the current route is refreshed.
            if (await PermissionChecker.Check(DialogHelper))
            {
                Navigation.Refresh();
            }
        }
    }

    /// <summary>
    /// Detaches the event handlers first, so they stop firing before the asynchronous unsubscribe
    /// is awaited.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        Settings.LanguageChanged -= OnLanguageChanged;
        DevicesViewModel.DeviceAdded -= OnDevicesViewModelDeviceAdded;
        // An open drawer is closed so its back-press handler is detached and back presses count again.
        if (Opened)
            Opened = false;

        // Removes only the subscription registered under this layout's SubscriberId.
        await BrowserViewportService.UnsubscribeAsync(SubscriberId);
    }

    /// <summary>
    /// A new device opens a closed drawer at Sm or smaller; wider viewports are left to the
    /// breakpoint subscription.
    /// </summary>
    async void OnDevicesViewModelDeviceAdded(object sender, EventArgs args)
    {
        if (!Opened && await BrowserViewportService.GetCurrentBreakpointAsync() <= Breakpoint.Sm)
        {
            Opened = true;
            _ = InvokeAsync(StateHasChanged);
        }
    }

    private void OnLanguageChanged(object sender, EventArgs args)
    {
        // Refreshing the current route renders the pages again, so localized text is looked up in
        // the new language.
        Navigation.Refresh();
    }
}
