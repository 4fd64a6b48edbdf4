/*
 * Shows a device log file through LogfileViewModel and turns the view model's save and delete
 * results into success or error snackbars. It disables swiping on initialization and redraws
 * whenever a view model property changes. After the first render it subscribes to browser viewport
 * resizes so the layout redraws on each resize, and SubscriberId ties that subscription to the
 * unsubscribe in DisposeAsync.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.Components.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.Logfile;
using Brasatra.RMS.App.Client.ViewModel.Extras;
using Brasatra.RMS.App.Lib.Resources;

namespace Brasatra.RMS.App.Client.Components.Device.Logfile;

public partial class Logfile : BaseViewModelComponent<LogfileViewModel>
{
#pragma warning disable IDE0044 // Modifizierer "readonly" hinzufügen
    [Inject] private SwipeAreaViewModel SwipeAreaViewModel { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; }
    [Inject] private IBrowserViewportService BrowserViewportService { get; set; }
#pragma warning restore IDE0044 // Modifizierer "readonly" hinzufügen

    /// <summary>
    /// One id per component instance, so subscribe and unsubscribe refer to the same viewport
    /// listener.
    /// </summary>
    private Guid SubscriberId { get; set; } = Guid.NewGuid();

    protected override void OnInitialized()
    {
        base.OnInitialized();

        this.SwipeAreaViewModel.DisableSwipe();
    }

    protected override Task HandlePropertyChanged(string name)
    {
        // InvokeAsync queues the redraw on the component's dispatcher, so it works even when the
        // notification arrives from outside that context.
        this.InvokeAsync(this.StateHasChanged);
        return Task.CompletedTask;
    }

    public async ValueTask DisposeAsync()
    {
        this.Dispose();
        await this.BrowserViewportService.UnsubscribeAsync(this.SubscriberId);
    }

    private async Task SaveFile()
    {
        var (isSuccess, messageToDisplay) = await this.ViewModel.SaveFile();

        // An empty message shows no snackbar.
        if (!string.IsNullOrEmpty(messageToDisplay))
        {
            this.Snackbar.Add(messageToDisplay, isSuccess ? Severity.Success : Severity.Error);
        }
    }

    private async Task DeleteLogData()
    {
        var (isSuccess, messageToDisplay) = await this.ViewModel.DeleteLogData();
        // Unlike SaveFile, the snackbar is added whatever the message.
        this.Snackbar.Add(messageToDisplay, isSuccess ? Severity.Success : Severity.Error);
    }



    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (firstRender)
        {
            // False makes every size change trigger the callback, not only breakpoint crossings;
            // fireImmediately also runs it once when subscribing.
            this.BrowserViewportService.ResizeOptions.NotifyOnBreakpointOnly = false;

            await this.BrowserViewportService.SubscribeAsync(this.SubscriberId, _ =>
            {
                this.StateHasChanged();
            },
            options: null,
            fireImmediately: true
            );
        }
    }
}
