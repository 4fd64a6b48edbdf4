/*
 * Shows a firmware update prompt with a title icon, the target version, and OK and Cancel buttons
 * that call the OnOkClick and OnCancelClick delegates. The dialog listens to PropertyChanged on
 * the FirmwareUpdateInfo it receives and re-renders on each notification. When UpdateInProgress
 * becomes true, a progress text and bar appear and both buttons are disabled. OnParametersSet
 * moves the subscription whenever a new info object arrives, and Dispose detaches it so the info
 * object no longer refers to the dialog. The buttons only invoke the delegates; they do not close
 * the dialog themselves.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.ViewModel.Device.DeviceManager;
using Brasatra.RMS.App.Lib.Resources;
using System.ComponentModel;

namespace Brasatra.RMS.App.Client.Dialog;

public class UpdateFirmwareDialog : ComponentBase, IDisposable
{
    private const string BlurBackgroundStyle = "<style>\r\n    .blur-background-dialog {\r\n        backdrop-filter: blur(2.5px);\r\n    }\r\n</style>";

    /// <summary>
    /// SVG path markup passed as the MudIcon Icon value, which MudBlazor renders inside an svg
    /// element.
    /// </summary>
    private const string SystemUpdateIcon = "<path d=\"M0 0h24v24H0V0zm0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 16l4-4h-3V3h-2v9H8l4 4zm9-13h-6v1.99h6v14.03H3V4.99h6V3H3c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h18c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2zm-9 13l4-4h-3V3h-2v9H8l4 4zm9-13h-6v1.99h6v14.03H3V4.99h6V3H3c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h18c1.1 0 2-.9 2-2V5c0-1.1-.9-2-2-2z\"/>";

    [CascadingParameter] IMudDialogInstance MudDialog { get; set; }
    [Parameter, EditorRequired] public required FirmwareUpdateInfo FirmwareUpdateInfo { get; set; }
    /// <summary>
    /// Invoked by the OK and Cancel buttons respectively; when a delegate is null, the click does
    /// nothing.
    /// </summary>
    public Action? OnOkClick { get; set; }
    public Action? OnCancelClick { get; set; }
    [Inject] private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; } = default!;
    /// <summary>
    /// Holds the instance that currently carries the handler, kept separate from
    /// FirmwareUpdateInfo. This lets the previous instance still be unsubscribed after the
    /// parameter has been replaced.
    /// </summary>
    private FirmwareUpdateInfo? _subscribedInfo;
    public void Dispose()
    {
        // Null if OnParametersSet never ran. Otherwise the handler is removed, so the info object
        // stops referencing this component.
        if (_subscribedInfo != null) _subscribedInfo.PropertyChanged -= OnPropertyChanged;
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        // The handler moves to the instance now passed in, so it is attached exactly once.
        if (_subscribedInfo != null) _subscribedInfo.PropertyChanged -= OnPropertyChanged;
        _subscribedInfo = FirmwareUpdateInfo;
        _subscribedInfo.PropertyChanged += OnPropertyChanged;
    }

    /// <summary>
    /// Notifications can arrive outside the renderer's synchronization context, so StateHasChanged
    /// is marshalled through InvokeAsync. The returned task is discarded.
    /// </summary>
    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs args)
    {
        _ = InvokeAsync(StateHasChanged);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        // Keeps the dialog at least 400px wide, so the text and progress bar do not shrink around
        // short content.
        builder.AddComponentParameter(1, "Style", "min-width:400px");
        builder.AddComponentParameter(2, "ActionsClass", "gap-4");
        builder.AddAttribute(3, "TitleContent", (RenderFragment)BuildTitleContent);
        builder.AddAttribute(4, "DialogContent", (RenderFragment)BuildDialogContent);
        builder.AddAttribute(5, "DialogActions", (RenderFragment)BuildDialogActions);
        builder.CloseComponent();
        builder.AddMarkupContent(6, BlurBackgroundStyle);
    }

    private void BuildTitleContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "Row", true);
        builder.AddComponentParameter(2, "Spacing", 2);
        builder.AddComponentParameter(3, "AlignItems", AlignItems.Center);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudIcon>(0);
            content.AddComponentParameter(1, "Icon", SystemUpdateIcon);
            content.CloseComponent();

            content.OpenComponent<MudText>(2);
            content.AddComponentParameter(3, "Typo", Typo.h6);
            content.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(0, Localize["DeviceManager.UpdateFirmware"].Value)));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "data-testid", "updateversion");
        builder.AddComponentParameter(2, "Typo", Typo.body1);
        // The version is supplied as a format argument to the localized string rather than
        // appended to it.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, Localize["DeviceManager.UpdateText", FirmwareUpdateInfo.DisplayVersion].Value)));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(4);
        builder.AddComponentParameter(5, "Typo", Typo.body2);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, Localize["DeviceManager.UpdateText2"].Value)));
        builder.CloseComponent();

        // FirmwareUpdateInfo is required, but this check still treats a missing object as no
        // update running, and the block is skipped.
        if (FirmwareUpdateInfo?.UpdateInProgress ?? false)
        {
            // An empty div with top padding, used only to space the progress text away from the
            // text above it.
            builder.OpenComponent<MudElement>(7);
            builder.AddComponentParameter(8, "HtmlTag", "div");
            builder.AddComponentParameter(9, "Class", "pt-4");
            builder.CloseComponent();

            builder.OpenComponent<MudText>(10);
            builder.AddComponentParameter(11, "Typo", Typo.body2);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(text => text.AddContent(0, Localize["DeviceManager.UpdateFirmwareProgress", FirmwareUpdateInfo.Progress].Value)));
            builder.CloseComponent();

            builder.OpenComponent<MudProgressLinear>(13);
            builder.AddComponentParameter(14, "data-testid", "updateprogress");
            builder.AddComponentParameter(15, "Color", MudBlazor.Color.Info);
            builder.AddComponentParameter(16, "Size", MudBlazor.Size.Large);
            // Progress is cast to double for the bar's Value and read against MudProgressLinear's
            // default 0 to 100 range, so 42 fills 42 percent of the bar.
            builder.AddComponentParameter(17, "Value", (double)FirmwareUpdateInfo.Progress);
            builder.AddComponentParameter(18, "Class", "my-3");
            builder.CloseComponent();
        }
    }

    private void BuildDialogActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudFocusTrap>(0);
        builder.AddComponentParameter(1, "DefaultFocus", DefaultFocus.Element);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudButton>(0);
            content.AddComponentParameter(1, "Variant", Variant.Filled);
            // Both buttons are disabled while an update runs, so neither delegate can fire
            // mid-update. The state is re-evaluated on every re-render triggered by
            // PropertyChanged.
            content.AddComponentParameter(2, "Disabled", FirmwareUpdateInfo?.UpdateInProgress ?? false);
            // The lambda reads OnOkClick at click time, so a delegate assigned after the dialog
            // rendered is still the one called.
            content.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnOkClick?.Invoke()));
            content.AddComponentParameter(4, "Color", MudBlazor.Color.Primary);
            content.AddAttribute(5, "ChildContent", (RenderFragment)(text => text.AddContent(0, Localize["Common.Ok"].Value)));
            content.CloseComponent();

            content.OpenComponent<MudButton>(6);
            content.AddComponentParameter(7, "Variant", Variant.Filled);
            content.AddComponentParameter(8, "Disabled", FirmwareUpdateInfo?.UpdateInProgress ?? false);
            content.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnCancelClick?.Invoke()));
            content.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddContent(0, Localize["Common.Cancel"].Value)));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
