/*
 * Renders one card per device in the view model's device list, built by hand in BuildRenderTree
 * rather than from Razor markup, and turns button clicks into view-model calls whose outcome is
 * reported through snackbars. Each card shows a title, an image, an action column and a details
 * area that appears either as read-only text fields or as label/value rows, depending on screen
 * width. The small static helpers wrap each element in its own render-tree region so callers can
 * reuse low sequence numbers freely. Property-change notifications from the view model trigger
 * re-renders, and disposal releases the view model before the base component.
 */
using System.Diagnostics;
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.Components.Base;
using Brasatra.RMS.App.Client.Interfaces.Tools;
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.DeviceManager;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.App.Lib.Resources;

namespace Brasatra.RMS.App.Client.Components.Device.DeviceManager;

/// <summary>
/// Component that owns no device state itself; every value it shows and every action it runs goes
/// through DeviceManagerViewModel, and the injected services below supply notifications, platform
/// calls, image URLs and localized text.
/// </summary>
public class DeviceManager : BaseViewModelComponent<DeviceManagerViewModel>, IAsyncDisposable
{
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IDevicePlatformService DevicePlatformService { get; set; }
    [Inject] private IImageUrlLoader ImageUrlLoader { get; set; }
    [Inject] private IStringLocalizer<Lib.Resources.App> Localize { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each iteration reuses the same sequence numbers; the lambdas capture the per-iteration
        // device, so every card's handlers act on their own device.
        foreach (var device in ViewModel.DeviceView)
        {
            builder.OpenComponent<MudCard>(0);
            builder.AddComponentParameter(1, "Class", "grid-max-width");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudCardHeader>(3);
                card.AddAttribute(4, "CardHeaderContent", (RenderFragment)(header =>
                {
                    // Name and serial share the primary palette color but use different typography
                    // to separate the heading from the serial line.
                    AddText(header, 5, "devicename", Typo.h4, null, "color:var(--mud-palette-primary)", device.Name);
                    AddText(header, 6, "deviceserial", Typo.body1, null, "color:var(--mud-palette-primary)", device.Serial);
                }));
                card.CloseComponent();

                card.OpenComponent<MudCardContent>(7);
                // Card content is delegated so the grid layout can be built per device without
                // nesting every lambda here.
                card.AddAttribute(8, "ChildContent", (RenderFragment)(content => BuildDeviceContent(content, device)));
                card.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // Defines the table-width class that AddTableRow puts on every label, giving all labels a
        // 265px width so the values line up in one column.
        builder.AddMarkupContent(9, "<style>\r\n    .table-width {\r\n        width: 265px;\r\n    }\r\n\r\n</style>");
    }

    /// <summary>
    /// Lays out a grid of image, action stack, and two MudHidden blocks that carry the same device
    /// details; the only difference is the Invert flag, so at any breakpoint exactly one of the two
    /// presentations is visible.
    /// </summary>
    private void BuildDeviceContent(RenderTreeBuilder builder, DeviceViewModel device)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "Spacing", 2);
        builder.AddComponentParameter(2, "Justify", Justify.FlexStart);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(4);
            grid.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudImage>(6);
                item.AddComponentParameter(7, "Width", 250);
                // The image URL is derived from the device name by the injected loader; the name
                // also serves as alt text.
                item.AddComponentParameter(8, "Src", ImageUrlLoader.GetDeviceImageLargeUrl(device.Name));
                item.AddComponentParameter(9, "Alt", device.Name);
                item.AddComponentParameter(10, "Class", "rounded-lg mr-4");
                item.AddComponentParameter(11, "Style", "border: 3px solid var(--mud-palette-primary-lighten)");
                item.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(12);
            grid.AddAttribute(13, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudStack>(14);
                item.AddComponentParameter(15, "Spacing", 1);
                item.AddComponentParameter(16, "Style", "min-width:250px");
                item.AddAttribute(17, "ChildContent", (RenderFragment)(stack => BuildDeviceActions(stack, device)));
                item.CloseComponent();
            }));
            grid.CloseComponent();

            // With Invert set, this block is the inverse of the next one at the Xs breakpoint: one
            // shows the compact field view, the other the wider label/value table.
            grid.OpenComponent<MudHidden>(18);
            grid.AddComponentParameter(19, "Breakpoint", Breakpoint.Xs);
            grid.AddComponentParameter(20, "Invert", true);
            grid.AddAttribute(21, "ChildContent", (RenderFragment)(hidden =>
                AddFullWidthItem(hidden, 22, itemContent => BuildFieldView(itemContent, device))));
            grid.CloseComponent();

            // Counterpart to the block above without Invert, wrapping the table rows in a dense
            // stack.
            grid.OpenComponent<MudHidden>(23);
            grid.AddComponentParameter(24, "Breakpoint", Breakpoint.Xs);
            grid.AddAttribute(25, "ChildContent", (RenderFragment)(hidden =>
                AddFullWidthItem(hidden, 26, itemContent =>
                {
                    itemContent.OpenComponent<MudStack>(27);
                    itemContent.AddComponentParameter(28, "Spacing", 1);
                    itemContent.AddAttribute(29, "ChildContent", (RenderFragment)(stack => BuildTableView(stack, device)));
                    itemContent.CloseComponent();
                })));
            grid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the action column. The icon strings are inline SVG markup handed to MudBlazor as icon
    /// content.
    /// </summary>
    private void BuildDeviceActions(RenderTreeBuilder builder, DeviceViewModel device)
    {
        const string firmwareUpdateIcon = "<path d=\"M0 0h24v24H0V0zm0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 16l4-4h-3V3h-2v9H8l4 4zm9-13h-6v1.99h6v14.03H3V4.99h6V3H3c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h18c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm-9 13l4-4h-3V3h-2v9H8l4 4zm9-13h-6v1.99h6v14.03H3V4.99h6V3H3c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h18c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2z\"/>";
        const string uploadFileIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M14,2H6C4.9,2,4.01,2.9,4.01,4L4,20c0,1.1,0.89,2,1.99,2H18c1.1,0,2-0.9,2-2V8L14,2z M18,20H6V4h7v5h5V20z M8,15.01 l1.41,1.41L11,14.84V19h2v-4.16l1.59,1.59L16,15.01L12.01,11L8,15.01z\"/></g></g>";
        const string resetIcon = "<g><path d=\"M0,0h24v24H0V0z\" fill=\"none\"/></g><g><g><path d=\"M12,5V2L8,6l4,4V7c3.31,0,6,2.69,6,6c0,2.97-2.17,5.43-5,5.91v2.02c3.95-0.49,7-3.85,7-7.93C20,8.58,16.42,5,12,5z\"/><path d=\"M6,13c0-1.65,0.67-3.15,1.76-4.24L6.34,7.34C4.9,8.79,4,10.79,4,13c0,4.08,3.05,7.44,7,7.93v-2.02 C8.17,18.43,6,15.97,6,13z\"/></g></g>";
        const string openInNewIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 19H5V5h7V3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2v-7h-2v7zM14 3v2h3.59l-9.83 9.83 1.41 1.41L19 6.41V10h2V3h-7z\"/>";

        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Spacing", 0);
        builder.AddComponentParameter(2, "Row", true);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(row =>
        {
            // The regular firmware update is disabled unless the view model reports newer firmware
            // for this device and the connection is usable; both conditions must hold to enable
            // it.
            AddButton(row, 4, "fwupdate", firmwareUpdateIcon, "flex-grow-1 me-1 button-left-aligned",
                !ViewModel.HasNewFirmwareAvailable(device) || !ViewModel.IsConnectable,
                () => UpdateFirmware(device, false), Localize["Common.UpdateFw"]);

            // The file-based update sits on the same row as a compact icon button and depends only
            // on connectability, not on new firmware being available.
            row.OpenComponent<MudIconButton>(5);
            row.AddComponentParameter(6, "data-testid", "fwupdatebyfile");
            row.AddComponentParameter(7, "Icon", uploadFileIcon);
            row.AddComponentParameter(8, "Variant", Variant.Filled);
            row.AddComponentParameter(9, "Color", Color.Primary);
            row.AddComponentParameter(10, "Disabled", !ViewModel.IsConnectable);
            row.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => UpdateFirmware(device, true)));
            row.CloseComponent();
        }));
        builder.CloseComponent();

        // Reset is allowed only when the device itself supports it and the connection is usable.
        AddButton(builder, 12, "resetdevice", resetIcon, "button-left-aligned",
            !device.CanReset || !ViewModel.IsConnectable,
            () => ResetDevice(device), Localize["Common.Reset"]);

        // Each document button appears only when its URL is non-empty and is never disabled,
        // because opening a link in the browser does not need the device connection.
        if (device.OnlineManualUrl != "")
            AddButton(builder, 13, "onlinemanual", openInNewIcon, "button-left-aligned", false,
                async () => await DevicePlatformService.OpenUrlInBrowser(device.OnlineManualUrl), Localize["Common.OnlineManual"]);

        if (device.DataSheetUrl != "")
            AddButton(builder, 14, "datasheet", openInNewIcon, "button-left-aligned", false,
                async () => await DevicePlatformService.OpenUrlInBrowser(device.DataSheetUrl), Localize["Common.Datasheet"]);

        if (device.QuickSetupGuideUrl != "")
            AddButton(builder, 15, "quicksetupguide", openInNewIcon, "button-left-aligned", false,
                async () => await DevicePlatformService.OpenUrlInBrowser(device.QuickSetupGuideUrl), Localize["Common.QuickSetupGuide"]);
    }

    /// <summary>
    /// Compact detail view used as the field variant; the order and conditions match BuildTableView
    /// so both presentations show the same data.
    /// </summary>
    private void BuildFieldView(RenderTreeBuilder builder, DeviceViewModel device)
    {
        AddReadOnlyField(builder, 0, "devicefwversion", Localize["Common.Version"], device.FirmwareVersionString);

        // The MAC address only applies to network devices.
        if (device.IsNetworkDevice)
            AddReadOnlyField(builder, 1, "devicemac", Localize["Common.MAC"], device.MacAddress);

        AddReadOnlyField(builder, 2, "devicerpc", "RPC", device.RPC);

        // Address, Wi-Fi SSID and RMS state appear only for network devices with no soft-AP
        // setting present; when UseSoftApSettings holds any value, the whole block is skipped.
        if (device.UseSoftApSettings == null && device.IsNetworkDevice)
        {
            AddReadOnlyField(builder, 3, "deviceaddress", Localize["Common.Address"], device.Address);

            if (!string.IsNullOrWhiteSpace(device.ConnectedWifiSsid))
                AddReadOnlyField(builder, 4, "devicessid", Localize["Common.ConnectedWifiSsid"], device.ConnectedWifiSsid);

            // RmsOnline is nullable; GetValueOrDefault treats null as false, so an unknown state
            // displays as No and hides the time deviation.
            AddReadOnlyField(builder, 5, "devicermsonline", Localize["Common.RmsOnline"],
                device.RmsOnline.GetValueOrDefault() ? Localize["Common.Yes"] : Localize["Common.No"]);

            if (device.RmsOnline.GetValueOrDefault())
                AddReadOnlyField(builder, 6, "devicetimedeviation", Localize["Common.TimeDeviation"], device.TimeDeviation);
        }

        // One row per measured value, with an optional switch button when the device supports
        // switching values.
        foreach (var mp in device.Values)
        {
            builder.OpenComponent<MudStack>(7);
            builder.AddComponentParameter(8, "Spacing", 1);
            builder.AddComponentParameter(9, "Row", true);
            builder.AddComponentParameter(10, "AlignItems", AlignItems.Baseline);
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(stack =>
            {
                AddReadOnlyField(stack, 12, "mpvalue", mp.Name, mp.Value);

                if (device.HasSwitchValueAction)
                    AddButton(stack, 13, "mpswitchvalue", null, "button-left-aligned", false,
                        () => SwitchValue(device, mp), Localize["Common.SwitchValue"]);
            }));
            builder.CloseComponent();

            // Limits only appear while RMS is online and at least one of the two limit kinds
            // (index 0 labelled warning, index 1 labelled alarm) exists for this value type; when
            // only one exists, both fields are still rendered and the other shows whatever
            // GetRmsLimitString returns.
            if (device.RmsOnline.GetValueOrDefault() && (device.HasRmsLimit(0, mp.Type) || device.HasRmsLimit(1, mp.Type)))
            {
                builder.OpenComponent<MudStack>(14);
                builder.AddComponentParameter(15, "Spacing", 1);
                builder.AddComponentParameter(16, "Row", true);
                builder.AddComponentParameter(17, "AlignItems", AlignItems.Center);
                builder.AddComponentParameter(18, "Justify", Justify.FlexStart);
                builder.AddAttribute(19, "ChildContent", (RenderFragment)(stack =>
                {
                    AddReadOnlyField(stack, 20, "mpwarning", Localize["Common.WarningLimit"], device.GetRmsLimitString(0, mp.Type));
                    AddReadOnlyField(stack, 21, "mpalarm", Localize["Common.AlarmLimit"], device.GetRmsLimitString(1, mp.Type));
                }));
                builder.CloseComponent();
            }
        }
    }

    /// <summary>
    /// Wider table variant of BuildFieldView, made of label/value rows whose labels share the fixed
    /// width defined in BuildRenderTree.
    /// </summary>
    private void BuildTableView(RenderTreeBuilder builder, DeviceViewModel device)
    {
        AddTableRow(builder, 0, null, Localize["Common.Version"], "devicefwversion", device.FirmwareVersionString);

        if (device.IsNetworkDevice)
            AddTableRow(builder, 1, null, Localize["Common.MAC"], "devicemac", device.MacAddress);

        AddTableRow(builder, 2, null, "RPC", "devicerpc", device.RPC);

        if (device.UseSoftApSettings == null && device.IsNetworkDevice)
        {
            AddTableRow(builder, 3, null, Localize["Common.Address"], "deviceaddress", device.Address);

            if (!string.IsNullOrWhiteSpace(device.ConnectedWifiSsid))
                AddTableRow(builder, 4, null, Localize["Common.ConnectedWifiSsid"], "devicessid", device.ConnectedWifiSsid);

            AddTableRow(builder, 5, null, Localize["Common.RmsOnline"], "devicermsonline",
                device.RmsOnline.GetValueOrDefault() ? Localize["Common.Yes"] : Localize["Common.No"]);

            if (device.RmsOnline.GetValueOrDefault())
                AddTableRow(builder, 6, null, Localize["Common.TimeDeviation"], "devicetimedeviation", device.TimeDeviation);
        }

        foreach (var mp in device.Values)
        {
            // The switch button is built as a fragment passed into the row as trailing content;
            // null means the row has no trailing element.
            RenderFragment switchButton = device.HasSwitchValueAction
                ? row => AddButton(row, 0, "mpswitchvalue", null, "button-left-aligned", false,
                    () => SwitchValue(device, mp), Localize["Common.SwitchValue"])
                : null;

            // Only the value-name label carries a test id here; the other rows pass null so
            // AddText adds no data-testid for their labels.
            AddTableRow(builder, 7, "mpname", mp.Name, "mpvalue", mp.Value, switchButton);

            if (device.RmsOnline.GetValueOrDefault() && (device.HasRmsLimit(0, mp.Type) || device.HasRmsLimit(1, mp.Type)))
            {
                AddTableRow(builder, 8, null, Localize["Common.WarningLimit"], "mpwarning", device.GetRmsLimitString(0, mp.Type));
                AddTableRow(builder, 9, null, Localize["Common.AlarmLimit"], "mpalarm", device.GetRmsLimitString(1, mp.Type));
            }
        }
    }

    /// <summary>
    /// Wraps content in a MudItem that spans all 12 grid columns at every listed breakpoint, so the
    /// details always take a full row below the image and actions.
    /// </summary>
    private static void AddFullWidthItem(RenderTreeBuilder builder, int sequence, RenderFragment content)
    {
        // The region gives the inner frames their own sequence numbering, so the 0..5 used below
        // cannot collide with the caller's numbers.
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", 12);
        builder.AddComponentParameter(3, "lg", 12);
        builder.AddComponentParameter(4, "xl", 12);
        builder.AddAttribute(5, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Null testId, cssClass or style means the matching parameter is omitted entirely rather than
    /// set to null, leaving MudText's own defaults in place.
    /// </summary>
    private static void AddText(RenderTreeBuilder builder, int sequence, string testId, Typo typo, string cssClass, string style, object text)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudText>(0);
        if (testId != null)
            builder.AddComponentParameter(1, "data-testid", testId);
        builder.AddComponentParameter(2, "Typo", typo);
        if (cssClass != null)
            builder.AddComponentParameter(3, "Class", cssClass);
        if (style != null)
            builder.AddComponentParameter(4, "Style", style);
        // The text is added as an object, so non-string values are rendered by AddContent's
        // default conversion.
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, text)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Read-only outlined text field with a shrunk label, used as a display element only; it has no
    /// value binding, so edits are impossible and nothing flows back.
    /// </summary>
    private static void AddReadOnlyField(RenderTreeBuilder builder, int sequence, string testId, string label, string value)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "data-testid", testId);
        builder.AddComponentParameter(2, "ShrinkLabel", true);
        builder.AddComponentParameter(3, "Label", label);
        builder.AddComponentParameter(4, "Variant", Variant.Outlined);
        builder.AddComponentParameter(5, "ReadOnly", true);
        builder.AddComponentParameter(6, "Margin", Margin.Dense);
        builder.AddComponentParameter(7, "Value", value);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders label and value side by side in a row; trailing, when given, is appended after the
    /// value, for example the switch-value button.
    /// </summary>
    private static void AddTableRow(RenderTreeBuilder builder, int sequence, string labelTestId, string label, string valueTestId, string value, RenderFragment trailing = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddComponentParameter(2, "AlignItems", AlignItems.Center);
        builder.AddComponentParameter(3, "Justify", Justify.FlexStart);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(row =>
        {
            AddText(row, 5, labelTestId, Typo.subtitle2, "table-width", null, label);
            AddText(row, 6, valueTestId, Typo.body2, null, null, value);
            if (trailing != null)
                row.AddContent(7, trailing);
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Shared button builder for all actions. It is an instance method because
    /// EventCallback.Factory.Create uses this component as the receiver, so after the handler
    /// finishes the component re-renders to reflect the new state.
    /// </summary>
    private void AddButton(RenderTreeBuilder builder, int sequence, string testId, string icon, string cssClass, bool disabled, Func<Task> onClick, string label)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudButton>(0);
        builder.AddComponentParameter(1, "data-testid", testId);
        // Without an icon no StartIcon is set, as with the text-only switch-value buttons.
        if (icon != null)
            builder.AddComponentParameter(2, "StartIcon", icon);
        builder.AddComponentParameter(3, "Variant", Variant.Filled);
        builder.AddComponentParameter(4, "Color", Color.Primary);
        builder.AddComponentParameter(5, "Class", cssClass);
        builder.AddComponentParameter(6, "Disabled", disabled);
        builder.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(9, label)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Only device list changes and the soft-AP connection flag trigger a re-render; every other
    /// property name is ignored. The re-render is queued through InvokeAsync without being awaited,
    /// so the notification may come from any thread and this method returns at once.
    /// </summary>
    protected override Task HandlePropertyChanged(string name)
    {
        switch (name)
        {
            case nameof(ViewModel.DeviceView):
                InvokeAsync(StateHasChanged);
                break;

            case nameof(ViewModel.ConnectionController.IsConnectedToSoftApSsid):
                InvokeAsync(StateHasChanged);
                break;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// The view model is initialized before the first render, since BuildRenderTree reads its
    /// device list directly.
    /// </summary>
    protected override void OnInitialized()
    {
        ViewModel.Init();
    }

    /// <summary>
    /// Disposes the view model first, then calls the base Dispose.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        await ViewModel.DisposeAsync();
        Dispose();
    }

    /// <summary>
    /// A null or false result both count as failure and show the message as an error; only true
    /// shows success.
    /// </summary>
    public async Task ResetDevice(DeviceViewModel device)
    {
        (bool? ok, string message) = await ViewModel.ResetDevice(device);
        Snackbar.Add(message, ok is true
            ? Severity.Success
            : Severity.Error);
    }

    /// <summary>
    /// Runs the firmware update dialog, either for the regular path or from a local file, and
    /// reports the outcome.
    /// </summary>
    public async Task UpdateFirmware(DeviceViewModel device, bool useLocalFile)
    {
        // Keeps the screen on for the whole dialog and update; the using declaration releases it
        // when the method returns, including on exceptions.
        using var screenKeepOn = await DevicePlatformService.AcquireScreenKeepOn();
        var durationSw = Stopwatch.StartNew();

        (bool? ok, string message) =
            useLocalFile
                ? await ViewModel.ShowFirmwareUpdateDialogFromLocalFile(device)
                : await ViewModel.ShowFirmwareUpdateDialog(device);

        // Operations longer than 2.5 seconds produce a snackbar that stays until dismissed. For
        // example, a 1.8-second outcome is shown and hidden automatically, while a 40-second
        // update stays visible until the user closes it.
        var requireInteraction = durationSw.Elapsed > TimeSpan.FromSeconds(2.5);

        // A null result shows no snackbar at all; a false result with no message shows "?" as the
        // error text.
        if (ok is true)
            Snackbar.Add(Localize["DeviceManager.UpdateFirmwareSuccess"], Severity.Success, opt => opt.RequireInteraction = requireInteraction);
        else if (ok is false)
            Snackbar.Add(message ?? "?", Severity.Error, opt => opt.RequireInteraction = requireInteraction);
    }

    /// <summary>
    /// The view model takes the value's position rather than the object, so it is looked up in the
    /// device's current Values list.
    /// </summary>
    public async Task SwitchValue(DeviceViewModel device, MeasureViewData mp)
    {
        var mpIndex = device.Values.IndexOf(mp);
        // When the value is no longer in the list, IndexOf returns -1 and nothing is sent.
        if (mpIndex < 0)
            return;

        (bool? ok, string message) = await ViewModel.SwitchValue(device, (byte)mpIndex);
        // Same reporting as ResetDevice: anything but true is shown as an error with the returned
        // message.
        Snackbar.Add(message, ok is true
            ? Severity.Success
            : Severity.Error);
    }
}
