/*
 * Blazor component for the device connection view: it runs its view model's Init after base
 * initialization and redraws whenever the view model reports a property change. It also disposes
 * the view model and can collapse its panels.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Brasatra.RMS.App.Client.Components.Base;
using Brasatra.RMS.App.Client.ViewModel;
using Brasatra.RMS.App.Client.ViewModel.Connection;
using Brasatra.RMS.App.Lib.Resources;
using System;

namespace Brasatra.RMS.App.Client.Components.Device.Connection;

public partial class Connection : BaseViewModelComponent<ConnectionViewModel>
{
    /// <summary>
    /// Stays null until the markup captures the panels, hence the check in CollapsePanel.
    /// </summary>
    private MudExpansionPanels? _panelRef;
    [Inject] private Microsoft.Extensions.Localization.IStringLocalizer<Lib.Resources.App> Localize { get; set; } = default!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await ViewModel.Init();
    }

    protected override Task HandlePropertyChanged(string name)
    {
        // InvokeAsync runs the redraw on the renderer's context, so notifications raised from
        // other threads are handled there.
        InvokeAsync(StateHasChanged);
        return Task.CompletedTask;
    }

    private Task OnIsProcessingChanged()
    {
        InvokeAsync(StateHasChanged);
        return Task.CompletedTask;
    }

    public override void Dispose()
    {
        base.Dispose();
        // Runs after the base cleanup; this component disposes the view model itself.
        ViewModel.Dispose();
    }


    private async Task CollapsePanel()
    {
        if (_panelRef is not null)
        {
            await _panelRef.CollapseAllAsync();
        }
    }
}
