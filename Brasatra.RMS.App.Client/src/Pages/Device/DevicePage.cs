/*
 * Shows the device page: a category menu, a connection indicator, and the component of the
 * selected category. The menu's entries depend on the single device named by the serial query
 * values. The menu starts from six fixed entries and drops those whose capability the device
 * lacks; for a web-GUI device it is replaced by a single WebGui entry. Each parameter set rebuilds
 * the menu, lets the base class match the category, then selects the devices in the view model.
 * The resulting SelectedDevices notification updates the soft-AP settings and rebuilds the menu
 * again, and disposal empties the selection.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Brasatra.RMS.App.Client.Components.CategoryMenu;
using Brasatra.RMS.App.Client.Components.Device.Adjust;
using Brasatra.RMS.App.Client.Components.Device.Connection;
using Brasatra.RMS.App.Client.Components.Device.DeviceManager;
using Brasatra.RMS.App.Client.Components.Device.Logfile;
using Brasatra.RMS.App.Client.Components.Device.MeasureChart;
using Brasatra.RMS.App.Client.Components.Device.Properties;
using Brasatra.RMS.App.Client.Components.Device.WebGui;
using Brasatra.RMS.App.Client.Pages.Base;
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.Connection;
using Brasatra.RMS.App.Lib.Resources.Icons;

namespace Brasatra.RMS.App.Client.Pages.Device;

[Route("/device")]
public class DevicePage : BaseCategoryMenuViewModelPage<DevicesViewModel>, IAsyncDisposable
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CategoryMenu>(0);
        __builder.AddComponentParameter(1, "Data", CategoryMenuData);
        // OnExtraSelected acts only on keys of type DefaultCategoryMenuExtra.DefaultExtraCategory;
        // other extra keys are ignored.
        __builder.AddComponentParameter(2, "OnExtraSelected", EventCallback.Factory.Create<object>(this, OnExtraSelected));
        __builder.AddComponentParameter(3, "SelectedCategoryKey", SelectedCategoryKey);
        // Together with the previous parameter this forms a two-way binding: a pick in the menu
        // goes through the base setter, which also updates the URL.
        __builder.AddComponentParameter(4, "SelectedCategoryKeyChanged", EventCallback.Factory.Create<object>(this, __value => SelectedCategoryKey = __value));
        __builder.CloseComponent();

        __builder.AddMarkupContent(5, "\r\n");

        __builder.OpenComponent<ConnectionIndicator>(6);
        __builder.CloseComponent();

        // Entry keys are component types, so the selected key is rendered directly through
        // DynamicComponent. A null key, as after an unmatched query, renders nothing below the
        // indicator.
        if (SelectedCategoryKey is Type type)
        {
            __builder.OpenElement(7, "div");
                __builder.AddAttribute(8, "class", "pa-4");
                __builder.AddAttribute(9, "style", "background-color:var(--mud-palette-background)");
                __builder.OpenComponent<DynamicComponent>(10);
                __builder.AddComponentParameter(11, "Type", type);
                __builder.CloseComponent();
            __builder.CloseElement();
        }
    }

    /// <summary>
    /// Filled from repeated serial query values; for example, ?serial=5&amp;serial=7 gives [5, 7].
    /// </summary>
    [SupplyParameterFromQuery(Name = "serial")]
    public required int[] SelectedDeviceSerials {get; set;}
    
    /// <summary>
    /// Receives the soft-AP setting of the single selected device whenever the selection changes.
    /// </summary>
    [Inject] 
    private ConnectionIndicatorViewModel ConnectionViewModel { get; set; } = null!;

    protected override ICollection<CategoryMenuEntry> CreateMenuEntries()
    {
        var menu = new[]
        {
            new CategoryMenuEntry
            {
                Key = typeof(DeviceManager),
                KeyNavigation = "DeviceManager",
                TextKey = "Common.Device",
                Icon = null,
                IconSelected = BrasatraIcons.DeviceRed,
                IconUnselected = BrasatraIcons.Device
            },
            new CategoryMenuEntry
            {
                Key = typeof(MeasureChart),
                KeyNavigation = "MeasureChart",
                TextKey = "Common.Measurement",
                Icon = """<path d="M0 0h24v24H0V0z" fill="none"/><path d="M22 6.92l-1.41-1.41-2.85 3.21C15.68 6.4 12.83 5 9.61 5 6.72 5 4.07 6.16 2 8l1.42 1.42C5.12 7.93 7.27 7 9.61 7c2.74 0 5.09 1.26 6.77 3.24l-2.88 3.24-4-4L2 16.99l1.5 1.5 6-6.01 4 4 4.05-4.55c.75 1.35 1.25 2.9 1.44 4.55H21c-.22-2.3-.95-4.39-2.04-6.14L22 6.92z"/>""",
            },
            new CategoryMenuEntry
            {
                Key = typeof(Properties),
                KeyNavigation = "Properties",
                TextKey = "Common.Configuration",
                Icon = """<path d="M0 0h24v24H0V0z" fill="none"/><path d="M3 17v2h6v-2H3zM3 5v2h10V5H3zm10 16v-2h8v-2h-8v-2h-2v6h2zM7 9v2H3v2h4v2h2V9H7zm14 4v-2H11v2h10zm-6-4h2V7h4V5h-4V3h-2v6z"/>"""
            },
            new CategoryMenuEntry
            {
                Key = typeof(Logfile),
                KeyNavigation = "Logfile",
                TextKey = "Common.Logfile",
                Icon = """<g><rect fill="none" height="24" width="24"/></g><g><path d="M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z"/></g>""",
            },
            new CategoryMenuEntry
            {
                Key = typeof(Adjust),
                KeyNavigation = "Adjust",
                TextKey = "Common.Adjust",
                Icon = """<g><rect fill="none" height="24" width="24"/></g><g><g><g><polygon points="9,4 7,4 7,6 5,6 5,18 7,18 7,20 9,20 9,18 11,18 11,6 9,6"/></g><g><polygon points="19,8 17,8 17,4 15,4 15,8 13,8 13,15 15,15 15,20 17,20 17,15 19,15"/></g></g></g>""",
            },
            new CategoryMenuEntry
            {
                Key = typeof(Connection),
                KeyNavigation = "Connection",
                TextKey = "Common.RmsPairing",
                Icon = """<g><rect fill="none" height="24" width="24"/></g><g><g><path d="M19 19H5V5h9V3H5c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h14c1.1 0 2-.9 2-2v-9h-2v9z"/><rect height="4" width="2" x="15" y="13"/><rect height="7" width="2" x="7" y="10"/><rect height="10" width="2" x="11" y="7"/><polygon points="19,5 19,3 17,3 17,5 15,5 15,7 17,7 17,9 19,9 19,7 21,7 21,5"/></g></g>""",
            },
        }.ToList();
        
        // The menu is built for the devices named in the query, which the view model selects only
        // after the category has been matched. With no single device among them, every capability
        // below reads as null and all four optional entries are removed, leaving only the device
        // manager and configuration.
        var selectedDevice = ViewModel.Devices.Where(d => SelectedDeviceSerials.Contains(d.Serial)).ToList() is { Count: 1 } selected ? selected[0] : null;

        // Each pair couples a capability of the device with the entry it unlocks; Logfile is kept
        // when either logging or an audit trail is available.
        foreach (var (hasItem, type) in new []{
                     (selectedDevice?.HasMeasurement, typeof(MeasureChart)),
                     (selectedDevice?.HasAdjust, typeof(Adjust)),
                     (selectedDevice?.HasLogging is true || selectedDevice?.HasAuditTrail == true, typeof(Logfile)),
                     (selectedDevice?.HasRmsPairing, typeof(Connection))})
        {
            // The flags are bool?, so both false and the null from a missing device remove the
            // entry.
            if (hasItem != true)
            {
                // First finds the entry by its Type key; each of these four types appears exactly
                // once in the list built above.
                menu.Remove(menu.First(x => (Type)x.Key == type));
            }
        }

        // A web-GUI device gets a menu holding only the WebGui entry, which replaces everything
        // kept above, the device manager included.
        if (selectedDevice?.IsWebGui ?? false)
        {
            menu = [
                new CategoryMenuEntry
                {
                    Key = typeof(WebGui),
                    KeyNavigation = "WebGui",
                    TextKey = "Common.WebGui",
                    Icon = """<path d="M0 0h24v24H0V0z" fill="none"/><path d="M19 4H5c-1.11 0-2 .9-2 2v12c0 1.1.89 2 2 2h4v-2H5V8h14v10h-4v2h4c1.1 0 2-.9 2-2V6c0-1.1-.89-2-2-2zm-7 6l-4 4h3v6h2v-6h3l-4-4z"/>"""
                }
            ];
        }
        
        return menu;
    }

    /// <summary>
    /// The menu is rebuilt for the devices in the query before the base class matches the category
    /// query against it; device selection runs after that, and the menu is rebuilt once more when
    /// the SelectedDevices change notification arrives.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        RecreateCategoryMenuData();
        // Example: with ?serial=5&selectedCategory=Adjust for a device without adjustment, the
        // rebuilt menu has no Adjust entry. The base class then sets the key to null, and no
        // category component is shown.
        await base.OnParametersSetAsync();
        
        await ViewModel.SelectDevicesBySerial(SelectedDeviceSerials);
    }
    
    protected override async Task HandlePropertyChanged(string name)
    {
        // Other property names are ignored, so they neither rebuild the menu nor trigger a
        // re-render.
        if (name is nameof(DevicesViewModel.SelectedDevices))
        {
            // A null SingleSelectedDevice passes null on to the connection view model.
            await ConnectionViewModel.SetSoftApSettings(this.ViewModel.SingleSelectedDevice?.UseSoftApSettings);
            RecreateCategoryMenuData();
            // The re-render is queued through InvokeAsync, and its task is discarded rather than
            // awaited.
            _ = InvokeAsync(StateHasChanged);
        }
    }
    
    /// <summary>
    /// Dispose runs first; the view model's selection is then emptied with an empty serial list,
    /// leaving no device selected after the page is gone.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        Dispose();
        await this.ViewModel.SelectDevicesBySerial([]);
    }
}
