/*
 * Shows the device search page: a category menu of search methods and the component of the
 * selected method. The menu starts with WiFi, LAN, USB, QR-code and RF-pairing entries. It drops
 * the last three when code scanning, USB or a connected RF dongle is not available. The page
 * subscribes to USB device changes at initialization, rebuilds the menu and re-renders on each
 * change, and unsubscribes on disposal. Its view model is VoidViewModel, and any property change
 * from it only triggers a re-render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Brasatra.RMS.App.Client.Components.CategoryMenu;
using Brasatra.RMS.App.Client.Components.Device.Search;
using Brasatra.RMS.App.Client.Pages.Base;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Lib.CodeScanner.Interfaces;
using Brasatra.RMS.App.Lib.DeviceDriver.Interfaces;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;

namespace Brasatra.RMS.App.Client.Pages.Device;

[Route("/device/search")]
public class DeviceSearchPage : BaseCategoryMenuViewModelPage<VoidViewModel>
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The same two-way menu binding as on the device page, but with no connection indicator
        // after it.
        __builder.OpenComponent<CategoryMenu>(0);
        __builder.AddComponentParameter(1, "Data", CategoryMenuData);
        __builder.AddComponentParameter(2, "OnExtraSelected", EventCallback.Factory.Create<object>(this, OnExtraSelected));
        __builder.AddComponentParameter(3, "SelectedCategoryKey", SelectedCategoryKey);
        __builder.AddComponentParameter(4, "SelectedCategoryKeyChanged", EventCallback.Factory.Create<object>(this, __value => SelectedCategoryKey = __value));
        __builder.CloseComponent();

        // Only a Type key produces content; its component is created by DynamicComponent inside
        // the padded div.
        if (SelectedCategoryKey is Type type)
        {
            __builder.OpenElement(5, "div");
                __builder.AddAttribute(6, "class", "pa-4");
                __builder.AddAttribute(7, "style", "background-color:var(--mud-palette-background)");
                __builder.OpenComponent<DynamicComponent>(8);
                __builder.AddComponentParameter(9, "Type", type);
                __builder.CloseComponent();
            __builder.CloseElement();
        }
    }

    [Inject]
    private IRmsRfDeviceController RmsRfDeviceController { get; set; } = null!;
    
    [Inject]
    private IUsbDevicesChanged UsbDevicesChanged { get; set; } = null!;
    
    [Inject]
    private IDevicePlatformService DevicePlatformService { get; set; } = null!;
    
    [Inject]
    private ICodeScanner CodeScanner { get; set; } = null!;

    /// <summary>
    /// Every property name leads to a re-render; the returned task completes at once, while the
    /// render is queued and not awaited.
    /// </summary>
    protected override Task HandlePropertyChanged(string name)
    {
        _ = InvokeAsync(StateHasChanged);
        return Task.CompletedTask;
    }

    protected override Task OnInitializedAsync()
    {
        // The handler is attached before base.OnInitializedAsync builds the menu; the matching
        // removal is in Dispose.
        UsbDevicesChanged.OnUsbDevicesChanged += OnUsbDevicesChanged;

        return base.OnInitializedAsync();
    }

    protected override ICollection<CategoryMenuEntry> CreateMenuEntries()
    {
        var menu = new[]
        {
            new CategoryMenuEntry
            {
                Key = typeof(SearchWifi),
                KeyNavigation = "SearchWifi",
                TextKey = "Common.Wifi",
                Icon = """<path d="M0 0h24v24H0V0zm0 0h24v24H0V0z" fill="none"/><path d="M1 9l2 2c4.97-4.97 13.03-4.97 18 0l2-2C16.93 2.93 7.08 2.93 1 9zm8 8l3 3 3-3c-1.65-1.66-4.34-1.66-6 0zm-4-4l2 2c2.76-2.76 7.24-2.76 10 0l2-2C15.14 9.14 8.87 9.14 5 13z"/>""",
            },
            new CategoryMenuEntry
            {
                Key = typeof(SearchNetwork),
                KeyNavigation = "SearchNetwork",
                TextKey = "Common.Lan",
                Icon = """<g><path d="M0,0h24v24H0V0z" fill="none"/></g><g><g><path d="M20,5V4c0-0.55-0.45-1-1-1h-2c-0.55,0-1,0.45-1,1v1h-1v4c0,0.55,0.45,1,1,1h1v7c0,1.1-0.9,2-2,2s-2-0.9-2-2V7 c0-2.21-1.79-4-4-4S5,4.79,5,7v7H4c-0.55,0-1,0.45-1,1v4h1v1c0,0.55,0.45,1,1,1h2c0.55,0,1-0.45,1-1v-1h1v-4c0-0.55-0.45-1-1-1H7 V7c0-1.1,0.9-2,2-2s2,0.9,2,2v10c0,2.21,1.79,4,4,4s4-1.79,4-4v-7h1c0.55,0,1-0.45,1-1V5H20z"/></g></g>""",
            },
            new CategoryMenuEntry
            {
                Key = typeof(SearchUsb),
                KeyNavigation = "SearchUsb",
                TextKey = "Common.USB",
                Icon = """<path d="M0 0h24v24H0V0z" fill="none"/><path d="M15 7v4h1v2h-3V5h2l-3-4-3 4h2v8H8v-2.07c.7-.37 1.2-1.08 1.2-1.93 0-1.21-.99-2.2-2.2-2.2S4.8 7.79 4.8 9c0 .85.5 1.56 1.2 1.93V13c0 1.11.89 2 2 2h3v3.05c-.71.37-1.2 1.1-1.2 1.950 1.22.99 2.2 2.2 2.2s2.2-.98 2.2-2.2c0-.85-.49-1.58-1.2-1.95V15h3c1.11 0 2-.89 2-2v-2h1V7h-4z"/>""",
            },
            new CategoryMenuEntry
            {
                Key = typeof(SearchQrCode),
                KeyNavigation = "SearchQrCode",
                TextKey = "Common.QrCode",
                Icon = """<g><rect fill="none" height="24" width="24"/></g><path d="M15,21h-2v-2h2V21z M13,14h-2v5h2V14z M21,12h-2v4h2V12z M19,10h-2v2h2V10z M7,12H5v2h2V12z M5,10H3v2h2V10z M12,5h2V3h-2V5 z M4.5,4.5v3h3v-3H4.5z M9,9H3V3h6V9z M4.5,16.5v3h3v-3H4.5z M9,21H3v-6h6V21z M16.5,4.5v3h3v-3H16.5z M21,9h-6V3h6V9z M19,19v-3 l-4,0v2h2v3h4v-2H19z M17,12l-4,0v2h4V12z M13,10H7v2h2v2h2v-2h2V10z M14,9V7h-2V5h-2v4L14,9z M6.75,5.25h-1.5v1.5h1.5V5.25z M6.75,17.25h-1.5v1.5h1.5V17.25z M18.75,5.25h-1.5v1.5h1.5V5.25z"/>""",
            },
            new CategoryMenuEntry
            {
                Key = typeof(PairRfDevice),
                KeyNavigation = "PairRfDevice",
                TextKey = "Common.PairRf",
                Icon = """<rect fill="none" height="24" width="24"/><path d="M11,14H9c0-4.97,4.03-9,9-9v2C14.13,7,11,10.13,11,14z M18,11V9c-2.76,0-5,2.24-5,5h2C15,12.34,16.34,11,18,11z M7,4 c0-1.11-0.89-2-2-2S3,2.89,3,4s0.89,2,2,2S7,5.11,7,4z M11.45,4.5h-2C9.21,5.92,7.99,7,6.5,7h-3C2.67,7,2,7.67,2,8.5V11h6V8.74 C9.86,8.15,11.25,6.51,11.45,4.5z M19,17c1.11,0,2-0.89,2-2s-0.89-2-2-2s-2,0.89-2,2S17.89,17,19,17z M20.5,18h-3 c-1.49,0-2.71-1.08-2.95-2.5h-2c0.2,2.01,1.59,3.65,3.45,4.24V22h6v-2.5C22,18.67,21.33,18,20.5,18z"/>""",
            }
        }.ToList();

        // The availability checks run each time the menu is built, so the entries reflect the
        // state at the last rebuild. For example, with no code scanning and no USB but a connected
        // dongle, the menu holds WiFi, LAN and PairRfDevice.
        if (!CodeScanner.IsCodeScanningSupported)
        {
            menu.Remove(menu.First(x => (Type)x.Key == typeof(SearchQrCode)));
        }

        if (!DevicePlatformService.HasUsb)
        {
            menu.Remove(menu.First(x => (Type)x.Key == typeof(SearchUsb)));
        }

        // The dongle state is read only here, so it is checked again only when the menu is
        // rebuilt, for example on a USB device change.
        if (!RmsRfDeviceController.RmsRfDongleConnected())
        {
            menu.Remove(menu.First(x => (Type)x.Key == typeof(PairRfDevice)));
        }

        return menu;
    }
    
    private void OnUsbDevicesChanged(object? sender, EventArgs args)
    {
        // Any USB change rebuilds the whole menu, so all three checks are repeated and entries can
        // appear or disappear while the page is open.
        RecreateCategoryMenuData();
        // The render is queued through InvokeAsync and its task is not awaited.
        InvokeAsync(StateHasChanged);
    }

    public override void Dispose()
    {
        // Detaching the handler before base disposal stops later USB changes from rebuilding this
        // page's menu.
        UsbDevicesChanged.OnUsbDevicesChanged -= OnUsbDevicesChanged;
        
        base.Dispose();
    }
}
