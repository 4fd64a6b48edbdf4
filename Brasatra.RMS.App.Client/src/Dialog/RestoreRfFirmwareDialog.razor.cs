using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.Components.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;

namespace Brasatra.RMS.App.Client.Dialog;

/// <summary>
/// Puts the RF dongle into firmware restore mode while open: firmware files are loaded into it and
/// the restores the devices request are listed with their progress. Restore mode ends when the
/// dialog goes away.
/// </summary>
public partial class RestoreRfFirmwareDialog : BaseViewModelComponent<RestoreRfFirmwareViewModel>, IAsyncDisposable
{
    /// <summary>
    /// A plain property set by the opener after ShowAsync; the close button only invokes it, the
    /// opener closes the dialog.
    /// </summary>
    public Action? OnCloseClick { get; set; }

    [Inject] private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; } = default!;

    protected override Task HandlePropertyChanged(string name)
    {
        // Progress events come from the dongle's thread.
        _ = InvokeAsync(StateHasChanged);
        return Task.CompletedTask;
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
        if (firstRender)
        {
            await ViewModel.InitRestoreMode();
        }
    }

    public async ValueTask DisposeAsync()
    {
        Dispose();
        if (ViewModel.InRestoreMode)
        {
            await ViewModel.ExitRestoreMode();
        }
    }
}
