using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.Components.Base;
using Brasatra.RMS.App.Client.Interfaces.Tools;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;

namespace Brasatra.RMS.App.Client.Components.Device.Search;

/// <summary>
/// RF pairing tab: one button switches the dongle's pairing answer on and off, the view model's
/// step status is shown below it, and a second button opens the firmware restore dialog.
/// </summary>
public partial class PairRfDevice : BaseViewModelComponent<PairRfDeviceViewModel>, IAsyncDisposable
{
    [Inject] private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; } = null!;
    [Inject] private IImageUrlLoader ImageUrlLoader { get; set; } = null!;

    protected override Task HandlePropertyChanged(string name)
    {
        // Dongle events arrive on its own thread, so the render goes through InvokeAsync.
        _ = InvokeAsync(StateHasChanged);
        return Task.CompletedTask;
    }

    public async ValueTask DisposeAsync()
    {
        Dispose();
        // The view model is scoped, so pairing would stay armed after leaving the tab.
        if (ViewModel.SearchInProgress)
        {
            await ViewModel.SetRespondPairing(false);
        }
    }
}
