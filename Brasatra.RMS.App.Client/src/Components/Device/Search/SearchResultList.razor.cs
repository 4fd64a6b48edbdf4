/*
 * Shows discovered devices in a MudTable and lets the user filter them, configure their network or
 * add them. FilterValueChanged rebuilds the FilteredEntries snapshot from Entries. It runs
 * whenever the parent sets parameters and whenever the filter text changes, and the table renders
 * only that snapshot. The snapshot lists supported firmware first and then goes by ascending
 * serial. Each row shows the device image, its name, its eight-digit serial and its connection
 * text. The row buttons do not act on the device themselves: they raise ConfigNetworkRequest or
 * AddDeviceRequest with the row's device, and the parent handles it.
 */
using System.Collections.Concurrent;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using MudBlazor;

using Brasatra.RMS.App.Client.Interfaces.Tools;
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.Search.Base;
using Brasatra.RMS.App.Lib.Resources;
using Microsoft.Extensions.Localization;

namespace Brasatra.RMS.App.Client.Components.Device.Search;

public class SearchResultList<TSearchParameter> : ComponentBase where TSearchParameter : class
{
    /// <summary>
    /// SVG markup strings that are passed straight to the MudBlazor Icon and AdornmentIcon
    /// parameters.
    /// </summary>
    private const string FilterIcon = "<g><path d=\"M0,0h24 M24,24H0\" fill=\"none\"/><path d=\"M7,6h10l-5.01,6.3L7,6z M4.25,5.61C6.27,8.2,10,13,10,13v6c0,0.55,0.45,1,1,1h2c0.55,0,1-0.45,1-1v-6 c0,0,3.72-4.8,5.74-7.39C20.25,4.95,19.78,4,18.95,4H5.04C4.21,4,3.74,4.95,4.25,5.61z\"/><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g>";
    private const string WarningIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M1 21h22L12 2 1 21zm12-3h-2v-2h2v2zm0-4h-2v-4h2v4z\"/>";
    private const string NetworkIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><polygon points=\"13,22 21,22 21,15 18,15 18,11 13,11 13,9 16,9 16,2 8,2 8,9 11,9 11,11 6,11 6,15 3,15 3,22 11,22 11,15 8,15 8,13 16,13 16,15 13,15\"/></g>";

    /// <summary>
    /// ConcurrentBag has no defined order. It is copied with ToList and sorted in
    /// FilterValueChanged, so rows keep a stable order.
    /// </summary>
    [Parameter] public required ConcurrentBag<DeviceViewModel> Entries { get; set; }

    [Parameter] public EventCallback<DeviceViewModel> AddDeviceRequest { get; set; }

    [Parameter] public EventCallback<DeviceViewModel> ConfigNetworkRequest { get; set; }

    /// <summary>
    /// May be left null. GetAddButtonText then treats every serial as not yet added and shows the
    /// add text.
    /// </summary>
    [Parameter] public Func<int, bool> SerialAlreadyAddedFunc { get; set; } = null!;

    [Inject] private IImageUrlLoader ImageUrlLoader { get; set; } = null!;
    [Inject] private IStringLocalizer<global::Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; } = null!;

    // need to build the filter manually
    private string? _filter;
    /// <summary>
    /// The setter filters again at once. The callback from the text field is created with this
    /// component as receiver, so Blazor re-renders after it and the table shows the new
    /// FilteredEntries.
    /// </summary>
    private string? Filter
    {
        get => _filter;
        set
        {
            _filter = value;
            FilterValueChanged();
        }
    }

    /// <summary>
    /// Replaced as a whole on each filter pass and never changed in place. It is the only source
    /// for the table's Items.
    /// </summary>
    private List<DeviceViewModel> FilteredEntries = new();

    /// <summary>
    /// The sequence numbers are literal constants, as Blazor's render-tree diffing expects. New
    /// frames should get new fixed numbers instead of reused or computed ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTable<DeviceViewModel>>(0);
        builder.AddComponentParameter(1, "Style", "max-width:500px");
        builder.AddComponentParameter(2, "Breakpoint", Breakpoint.None);
        builder.AddComponentParameter(3, "Items", FilteredEntries);
        builder.AddComponentParameter(4, "data-testid", "search-result-table");
        builder.AddComponentParameter(5, "ToolBarContent", (RenderFragment)BuildToolBar);
        builder.AddComponentParameter(16, "HeaderContent", (RenderFragment)BuildHeader);
        // Fixes the first column at 60px for the image and the second at 300px for name and
        // serial. The action column takes the remaining width.
        builder.AddComponentParameter(30, "ColGroup", (RenderFragment)(colGroup =>
            colGroup.AddMarkupContent(31, "<col style=\"width: 60px;\"><col style=\"width: 300px;\"><col>")));
        // MudTable calls this once per item. The lambda captures that row's device, and BuildRow
        // and the button callbacks use it.
        builder.AddComponentParameter(32, "RowTemplate", (RenderFragment<DeviceViewModel>)(context => row => BuildRow(row, context)));
        builder.CloseComponent();
    }

    private void BuildToolBar(RenderTreeBuilder builder)
    {
        // The filter field appears only when there are more than three entries, for example with
        // four devices but not with three.
        if (Entries.Count > 3)
        {
            builder.OpenComponent<MudTextField<string>>(6);
            builder.AddComponentParameter(7, "Label", (string)Localize["Common.Filter"]);
            builder.AddComponentParameter(8, "Clearable", true);
            builder.AddComponentParameter(9, "Adornment", Adornment.Start);
            builder.AddComponentParameter(10, "AdornmentIcon", FilterIcon);
            // Immediate sends the value on every keystroke, so the list narrows while the user
            // types.
            builder.AddComponentParameter(11, "Immediate", true);
            builder.AddComponentParameter(12, "spellcheck", "false");
            builder.AddComponentParameter(13, "data-testid", "search-result-filter");
            builder.AddComponentParameter(14, "Value", Filter);
            // Assigns through the Filter property rather than _filter, so the setter runs
            // FilterValueChanged.
            builder.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => Filter = value));
            builder.CloseComponent();
        }
    }

    private void BuildHeader(RenderTreeBuilder builder)
    {
        // The header cells sit inside a hidden div, so no header row is visible. Their literal
        // texts match the DataLabel values used in BuildRow.
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "style", "display:none");

        builder.OpenComponent<MudTh>(19);
        builder.AddAttribute(20, "ChildContent", (RenderFragment)(content => content.AddContent(21, "Icon")));
        builder.CloseComponent();

        builder.OpenComponent<MudTh>(23);
        builder.AddAttribute(24, "ChildContent", (RenderFragment)(content => content.AddContent(25, "NameSerial")));
        builder.CloseComponent();

        builder.OpenComponent<MudTh>(27);
        builder.AddAttribute(28, "ChildContent", (RenderFragment)(content => content.AddContent(29, "Add")));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void BuildRow(RenderTreeBuilder builder, DeviceViewModel context)
    {
        builder.OpenComponent<MudTd>(33);
        builder.AddComponentParameter(34, "DataLabel", "Icon");
        builder.AddAttribute(35, "ChildContent", (RenderFragment)(cell =>
        {
            cell.OpenComponent<MudImage>(36);
            // The small image URL comes from the device name, not from its serial.
            cell.AddComponentParameter(37, "Src", ImageUrlLoader.GetDeviceImageSmallUrl(context.Name));
            cell.AddComponentParameter(38, "Width", 36);
            cell.AddComponentParameter(39, "Height", 36);
            cell.AddComponentParameter(40, "Elevation", 5);
            cell.AddComponentParameter(41, "Class", "rounded-sm mr-3");
            cell.AddComponentParameter(42, "Style", "margin-right:0px");
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(44);
        builder.AddComponentParameter(45, "DataLabel", "NameSerial");
        builder.AddAttribute(46, "ChildContent", (RenderFragment)(cell =>
        {
            cell.OpenComponent<MudStack>(47);
            cell.AddComponentParameter(48, "Spacing", 0);
            cell.AddAttribute(49, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudText>(50);
                stack.AddComponentParameter(51, "Typo", Typo.subtitle1);
                stack.AddComponentParameter(52, "Color", Color.Primary);
                stack.AddComponentParameter(53, "data-testid", "search-result-name");
                stack.AddAttribute(54, "ChildContent", (RenderFragment)(text => text.AddContent(55, context.Name)));
                stack.CloseComponent();

                stack.OpenComponent<MudText>(57);
                stack.AddComponentParameter(58, "Typo", Typo.caption);
                stack.AddComponentParameter(59, "Color", Color.Primary);
                stack.AddComponentParameter(60, "data-testid", "search-result-serial");
                // Pads the serial to eight digits, so 1234 shows as "00001234". The filter matches
                // against the unpadded Serial.ToString(), so "0000" does not hit that serial
                // through its serial text.
                stack.AddAttribute(61, "ChildContent", (RenderFragment)(text => text.AddContent(62, context.Serial.ToString("00000000"))));
                stack.CloseComponent();

                stack.OpenComponent<MudText>(64);
                stack.AddComponentParameter(65, "Typo", Typo.caption);
                stack.AddComponentParameter(66, "Color", Color.Primary);
                stack.AddAttribute(67, "ChildContent", (RenderFragment)(text => text.AddContent(68, GetConnectionText(context))));
                stack.CloseComponent();
            }));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudTd>(70);
        builder.AddComponentParameter(71, "Style", "text-align:right");
        builder.AddAttribute(72, "ChildContent", (RenderFragment)(cell =>
        {
            cell.OpenComponent<MudStack>(73);
            cell.AddComponentParameter(74, "Spacing", 1);
            cell.AddComponentParameter(75, "Row", true);
            cell.AddAttribute(76, "ChildContent", (RenderFragment)(stack =>
            {
                // The network button appears only for devices that have a UDP discovery answer.
                // Otherwise a MudSpacer takes its place and the add button stays at the right
                // edge.
                if (CanConfigureNetworkSettings(context))
                {
                    stack.OpenComponent<MudBadge>(77);
                    stack.AddComponentParameter(78, "Origin", Origin.BottomLeft);
                    stack.AddComponentParameter(79, "Color", Color.Warning);
                    stack.AddComponentParameter(80, "Icon", WarningIcon);
                    // The warning badge shows exactly when the add button is disabled. A device
                    // that can be reached over UDP but not yet added therefore points the user to
                    // the network button.
                    stack.AddComponentParameter(81, "Visible", !CanAddDevice(context));
                    stack.AddAttribute(82, "ChildContent", (RenderFragment)(badge =>
                    {
                        badge.OpenComponent<MudIconButton>(83);
                        badge.AddComponentParameter(84, "Size", Size.Medium);
                        badge.AddComponentParameter(85, "Variant", Variant.Filled);
                        badge.AddComponentParameter(86, "Color", Color.Tertiary);
                        badge.AddComponentParameter(87, "Icon", NetworkIcon);
                        // Passes the captured row device to the parent's callback.
                        badge.AddComponentParameter(88, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await ConfigNetworkRequest.InvokeAsync(context)));
                        badge.AddComponentParameter(89, "data-testid", "search-result-confignetwork");
                        badge.CloseComponent();
                    }));
                    stack.CloseComponent();
                }
                else
                {
                    stack.OpenComponent<MudSpacer>(90);
                    stack.CloseComponent();
                }

                stack.OpenComponent<MudButton>(91);
                stack.AddComponentParameter(92, "Size", Size.Medium);
                stack.AddComponentParameter(93, "Variant", Variant.Filled);
                stack.AddComponentParameter(94, "Color", Color.Tertiary);
                // Disabled unless CanAddDevice holds. GetAddButtonText explains the reason when
                // the firmware is unsupported.
                stack.AddComponentParameter(95, "Disabled", !CanAddDevice(context));
                stack.AddComponentParameter(96, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await AddDeviceRequest.InvokeAsync(context)));
                stack.AddComponentParameter(97, "data-testid", "search-result-add");
                stack.AddAttribute(98, "ChildContent", (RenderFragment)(button => button.AddContent(99, GetAddButtonText(context))));
                stack.CloseComponent();
            }));
            cell.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Changes to Entries show up only when parameters are set again or the filter changes, because
    /// FilteredEntries is a copied snapshot.
    /// </summary>
    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        FilterValueChanged();
    }

    private void FilterValueChanged()
    {
        // order all entries, the ones with supported firmware first
        var ordered = Entries.ToList().OrderByDescending(e => BaseSearchViewModel<TSearchParameter>.IsFirmwareSupported((wDevicePortable.Driver.Enums.FirmwareID)e.FirmwareId))
            .ThenBy(e => e.Serial);

        // A null, empty or whitespace filter keeps every entry, sorted.
        if (string.IsNullOrWhiteSpace(_filter))
        {
            FilteredEntries = ordered.ToList();
            return;
        }

        // Each space-separated term must appear, ignoring case, in at least one of the serial,
        // name or connection text. For example, "lab 12" matches a device named "Lab-A" with
        // serial 1234, but not one named "Lab-A" with serial 5678.
        var filters = _filter.Split(" ", StringSplitOptions.RemoveEmptyEntries);
        // A null input never matches a term, so a device with a null Name can still match through
        // its serial or connection text.
        bool textMatches(params string?[] inputs) => filters.All(fp => inputs.Any(input => input?.Contains(fp, StringComparison.OrdinalIgnoreCase) ?? false));
        bool filterEntry(DeviceViewModel e) => textMatches(e.Serial.ToString(), e.Name, GetConnectionText(e));

        FilteredEntries = ordered.Where(filterEntry).ToList();
    }

    /// <summary>
    /// A device can be added only with supported firmware and either a non-null Status or Wi-Fi
    /// SoftAP settings. For example, supported firmware with both of those null gives false.
    /// </summary>
    private bool CanAddDevice(DeviceViewModel device)
    {
        var firmwareSupported = BaseSearchViewModel<TSearchParameter>.IsFirmwareSupported((wDevicePortable.Driver.Enums.FirmwareID)device.FirmwareId);
        var isLocalDevice = device.Status != null;
        var wifiSettingsConfigured = device.UseSoftApSettings != null;
        return firmwareSupported && (isLocalDevice || wifiSettingsConfigured);
    }

    private bool CanConfigureNetworkSettings(DeviceViewModel device)
    {
        return device.UdpDiscoveryAnswer != null;
    }

    /// <summary>
    /// Unsupported firmware text takes precedence. Otherwise the function reports an already-added
    /// serial as an update, and anything else gives the add text.
    /// </summary>
    private string GetAddButtonText(DeviceViewModel device)
    {
        if (!BaseSearchViewModel<TSearchParameter>.IsFirmwareSupported((wDevicePortable.Driver.Enums.FirmwareID)device.FirmwareId))
        {
            return Localize["Common.UnsupportedDeviceFirmware"];
        }
        if (SerialAlreadyAddedFunc?.Invoke(device.Serial) ?? false)
        {
            return Localize["Common.Update"];
        }
        return Localize["Common.Add"];
    }

    /// <summary>
    /// Wi-Fi devices show the upper-cased localized Wi-Fi label, "@" and the SSID. Other devices
    /// show the port type name up to its first underscore, "@" and the address, so a name "ABC_DEF"
    /// with address X gives "ABC@X". This text is also searched by the filter.
    /// </summary>
    private string GetConnectionText(DeviceViewModel device)
    {
        if (device.UseSoftApSettings != null)
        {
            return $"{Localize["Common.Wifi"].Value.ToUpper()}@{device.UseSoftApSettings.Ssid}";
        }
        return $"{device.PortType.Name.Split("_", StringSplitOptions.None).FirstOrDefault() ?? "?"}@{device.Address}";
    }
}
