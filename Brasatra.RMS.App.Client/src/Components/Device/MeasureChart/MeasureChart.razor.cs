/*
 * Renders one device's measurement history as a full-width line chart inside a MudBlazor grid and
 * card, built by hand with RenderTreeBuilder. After the first render it starts the view model and
 * subscribes to browser resize events so the chart redraws at the new size. Change notifications
 * from the view model are turned into re-renders on the renderer's context. The chart's CSV export
 * request goes to the exporter with the device serial, and its message is shown as a snackbar.
 * Disposal runs in order: dispose the component, end the resize subscription, then stop the view
 * model.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.Components.Base;
using Brasatra.RMS.App.Client.Tools.DataExport;
using Brasatra.RMS.App.Client.ViewModel.Device.MeasureChart;
using Brasatra.RMS.App.Client.ViewModel.Extras;
using Brasatra.RMS.App.Lib.Charts;
using Brasatra.RMS.App.Lib.Resources;

namespace Brasatra.RMS.App.Client.Components.Device.MeasureChart;

public class MeasureChart : BaseViewModelComponent<MeasureChartViewModel>, IAsyncDisposable
{
    #region ViewModel

    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private DevicesMeasureHistoryCsvExport DevicesMeasureHistoryCsvExport { get; set; } = default!;
    [Inject] private SwipeAreaViewModel SwipeAreaViewModel { get; set; } = null!;
    [Inject] private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; } = null!;
    [Inject] private IBrowserViewportService BrowserViewportService { get; set; } = null!;
    /// <summary>
    /// Identifies this component's viewport subscription; the same value is used to subscribe and
    /// to unsubscribe, so it must not change during the component's lifetime.
    /// </summary>
    private Guid SubscriberId = Guid.NewGuid();

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // Turns off swipe handling through the shared SwipeAreaViewModel; nothing in this
        // component turns it back on.
        SwipeAreaViewModel.DisableSwipe();
    }

    protected override Task HandlePropertyChanged(string name)
    {
        // The property name is ignored, so every reported change triggers a full re-render.
        // InvokeAsync moves StateHasChanged onto the renderer's context, and it is not awaited, so
        // this method returns at once.
        InvokeAsync(StateHasChanged);
        return Task.CompletedTask;
    }

    public async ValueTask DisposeAsync()
    {
        // Dispose the component
        Dispose();

        // Dispose the subscription
        await BrowserViewportService.UnsubscribeAsync(SubscriberId);

        // Call the view model to stop it
        await ViewModel.Stop();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Call the OnAfterRenderAsync method
        await base.OnAfterRenderAsync(firstRender);

        // Runs only once, so the view model is started and the resize subscription is made a
        // single time.
        if (firstRender)
        {
            // Initialize the view model
            // Set the notification option 'NotifyOnBreakpointOnly' to false to get all the resize event from the browser
            BrowserViewportService.ResizeOptions.NotifyOnBreakpointOnly = false;
            // Awaited before subscribing, so resize re-renders only begin after Start has
            // completed.
            await ViewModel.Start();

            // Listen the resize event 
            await BrowserViewportService.SubscribeAsync(SubscriberId, _ => { StateHasChanged(); });
        }
    }

    #endregion

    #region Layout

    /// <summary>
    /// Sequence numbers restart at 0 in each builder method because each RenderFragment is its own
    /// frame sequence.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "Spacing", 2);
        builder.AddComponentParameter(2, "Justify", Justify.FlexStart);
        builder.AddComponentParameter(3, "Class", "grid-max-width");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildChartItem);
        builder.CloseComponent();
    }

    private void BuildChartItem(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        // Twelve columns at every breakpoint keeps the chart at full width on all screen sizes.
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", 12);
        builder.AddComponentParameter(3, "lg", 12);
        builder.AddComponentParameter(4, "xl", 12);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildChartCard);
        builder.CloseComponent();
    }

    private void BuildChartCard(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudCard>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudCardHeader>(2);
            card.AddAttribute(3, "CardHeaderContent", (RenderFragment)BuildCardHeader);
            card.CloseComponent();

            card.OpenComponent<MudCardContent>(4);
            card.AddAttribute(5, "ChildContent", (RenderFragment)BuildCardContent);
            card.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildCardHeader(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddAttribute(1, "data-testid", "device-name");
        builder.AddComponentParameter(2, "Typo", Typo.h4);
        builder.AddComponentParameter(3, "Style", "color:var(--mud-palette-primary)");
        // Read when the fragment renders, so a re-render after a property change shows the current
        // value.
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(text => text.AddContent(5, ViewModel.TypeDescription)));
        builder.CloseComponent();

        builder.OpenComponent<MudText>(6);
        builder.AddAttribute(7, "data-testid", "device-serial");
        builder.AddComponentParameter(8, "Typo", Typo.body1);
        builder.AddComponentParameter(9, "Style", "color:var(--mud-palette-primary)");
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddContent(11, ViewModel.DeviceSerial)));
        builder.CloseComponent();
    }

    private void BuildCardContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<LineChart>(0);
        // Called on every render, so the options are rebuilt after each resize or property change.
        builder.AddComponentParameter(1, "Options", ViewModel.GetLineChartOptions());
        // The callback is created with this component as receiver, so Blazor re-renders this
        // component after the export handler completes.
        builder.AddComponentParameter(2, "ExportToCsvRequest", EventCallback.Factory.Create(this, ExportChartToCsv));
        builder.CloseComponent();
    }

    #endregion

    #region Methods

    private async Task ExportChartToCsv()
    {
        var (isSucceed, message) = await DevicesMeasureHistoryCsvExport.ExportCsv(ViewModel.DeviceSerial);
        // Feedback appears only when the exporter returns a non-empty message. A failure with an
        // empty message shows nothing.
        if (!string.IsNullOrEmpty(message))
            Snackbar.Add(message, isSucceed ? Severity.Success : Severity.Error);
    }

    #endregion
}
