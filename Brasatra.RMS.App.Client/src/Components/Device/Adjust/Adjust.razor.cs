using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.Components.Base;
using Brasatra.RMS.App.Client.Tools.DataExport;
using Brasatra.RMS.App.Client.ViewModel.Device.Adjust;
using Brasatra.RMS.App.Client.ViewModel.Extras;
using static Brasatra.RMS.App.Client.Model.ClientEnums;

namespace Brasatra.RMS.App.Client.Components.Device.Adjust;

/// <summary>
/// User adjustment of the selected device: pick a measure point, enter a reference, then acquire,
/// adjust, reset or delete points; each command's message is shown as a snackbar.
/// </summary>
public partial class Adjust : BaseViewModelComponent<AdjustViewModel>, IAsyncDisposable
{
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private DevicesMeasureHistoryCsvExport DevicesMeasureHistoryCsvExport { get; set; } = default!;
    [Inject] private SwipeAreaViewModel SwipeAreaViewModel { get; set; } = null!;
    [Inject] private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; } = null!;
    [Inject] private IBrowserViewportService BrowserViewportService { get; set; } = null!;
    private readonly Guid SubscriberId = Guid.NewGuid();

    /// <summary>
    /// The command buttons in display order: text key, tooltip key, busy flag and command.
    /// </summary>
    private (string TextKey, string? TooltipKey, bool InProgress, Func<Task<(bool ok, string msg)>> Command)[] Commands =>
    [
        ("Adjust.Acquire", null, ViewModel.AcquireInProgress, ViewModel.Acquire),
        ("Adjust.Adjust", null, ViewModel.AdjustInProgress, ViewModel.Adjust),
        ("Adjust.Reset", "Adjust.ResetAdjustTooltip", ViewModel.ResetAdjustInProgress, ViewModel.ResetAdjust),
        ("Adjust.DeleteLast", "Adjust.DeleteLastAcquiredTooltip", ViewModel.DeleteLastInProgress, ViewModel.DeleteLastAcquired),
        ("Adjust.DeleteAll", "Adjust.DeleteAllAcquiredTooltip", ViewModel.DeleteAllInProgress, ViewModel.DeleteAllAcquired),
        ("Adjust.Refresh", "Adjust.ReadAdjustInfoTooltip", ViewModel.ReadAdjustInfoInProgress, ViewModel.ReadAdjustInfo),
    ];

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // The chart takes drag gestures, so swiping to another page is off on this screen.
        SwipeAreaViewModel.DisableSwipe();
    }

    protected override Task HandlePropertyChanged(string name)
    {
        // Changes come from the polling task too, so the render goes through InvokeAsync.
        _ = InvokeAsync(StateHasChanged);
        return Task.CompletedTask;
    }

    public async ValueTask DisposeAsync()
    {
        Dispose();
        await BrowserViewportService.UnsubscribeAsync(SubscriberId);
        await ViewModel.Stop();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (firstRender)
        {
            BrowserViewportService.ResizeOptions.NotifyOnBreakpointOnly = false;
            await ViewModel.Start();
            await BrowserViewportService.SubscribeAsync(SubscriberId, _ => { StateHasChanged(); });
        }
    }

    private async Task Run(Func<Task<(bool ok, string msg)>> command)
    {
        var (ok, msg) = await command();
        Snackbar.Add(msg, ok ? Severity.Success : Severity.Error);
    }

    private async Task ExportChartToCsv()
    {
        var (isSucceed, message) = await DevicesMeasureHistoryCsvExport.ExportCsv(ViewModel.DeviceSerial);
        if (!string.IsNullOrEmpty(message))
            Snackbar.Add(message, isSucceed ? Severity.Success : Severity.Error);
    }

    private static string? TrendIcon(Trend trend) => trend switch
    {
        Trend.Up => Icons.Material.Filled.TrendingUp,
        Trend.Down => Icons.Material.Filled.TrendingDown,
        Trend.Stable => Icons.Material.Filled.TrendingFlat,
        _ => null,
    };
}
