using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.Components.Base;
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.Connection;

namespace Brasatra.RMS.App.Client.Components.Device.Connection;

/// <summary>
/// Online state of the selected device and, for soft-AP devices, the Wi-Fi state with a
/// connect/disconnect button. Leaving the device page while connected asks first.
/// </summary>
public partial class ConnectionIndicator : BaseViewModelComponent<ConnectionIndicatorViewModel>
{
    [Inject] private DevicesViewModel DevicesViewModel { get; set; } = null!;
    [Inject] private NavigationManager Navigation { get; set; } = null!;
    [Inject] private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; } = null!;

    private string SoftApStateText => (ViewModel.ConnectionChanging, ViewModel.IsConnectedToSoftApSsid) switch
    {
        (true, false) => Localize["Common.ConnectingSoftAp"],
        (true, true) => $"{Localize["Common.Wifi"]} {Localize["Common.Changing"]}",
        (false, true) => Localize["Common.ConnectedToDevicesWirelessNetwork"],
        _ => Localize["Common.NotConnectedToWirelessNetwork"]
    };

    protected override Task HandlePropertyChanged(string name)
    {
        InvokeAsync(StateHasChanged);
        return Task.CompletedTask;
    }

    /// <summary>
    /// A change of only the "selectedCategory" query value (switching tabs) stays on the same
    /// devices and is never held up.
    /// </summary>
    private async Task OnBeforeInternalNavigation(LocationChangingContext context)
    {
        if (WithoutCategory(context.TargetLocation) != WithoutCategory(Navigation.Uri) && await ViewModel.ShouldPreventNavigation())
        {
            context.PreventNavigation();
        }
    }

    private string WithoutCategory(string uri) =>
        Navigation.GetUriWithQueryParameters(Navigation.ToAbsoluteUri(uri).ToString(), new Dictionary<string, object?> { ["selectedCategory"] = null });
}
