using System.Collections.Specialized;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.Components.Base;
using Brasatra.RMS.App.Client.Interfaces.Tools;
using Brasatra.RMS.App.Client.ViewModel.Device;

namespace Brasatra.RMS.App.Client.Components.Navigation;

/// <summary>
/// Drawer content: the saved devices (click selects one, the check box adds or removes one from the
/// selection) and the entry to the device search.
/// </summary>
public partial class NavMenu : BaseViewModelComponent<DevicesViewModel>
{
    [Parameter] public EventCallback OnNavigationChanged { get; set; }

    [Inject] private NavigationManager Navigation { get; set; } = null!;
    [Inject] private IImageUrlLoader ImageUrlLoader { get; set; } = null!;
    [Inject] private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; } = null!;

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // Added, replaced and removed devices change the list without a property change.
        ((INotifyCollectionChanged)ViewModel.Devices).CollectionChanged += Devices_CollectionChanged;
    }

    public override void Dispose()
    {
        base.Dispose();
        ((INotifyCollectionChanged)ViewModel.Devices).CollectionChanged -= Devices_CollectionChanged;
    }

    /// <summary>
    /// DevicesViewModel reports every device's OnlineChanged as "Online" and a new selection as
    /// "SelectedDevices"; both re-render the list.
    /// </summary>
    protected override Task HandlePropertyChanged(string name)
    {
        InvokeAsync(StateHasChanged);
        return Task.CompletedTask;
    }

    private void Devices_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        InvokeAsync(StateHasChanged);
    }

    private bool IsSelected(DeviceViewModel device) => ViewModel.SelectedDevices.Contains(device);

    private Task ToggleSelection(DeviceViewModel device)
    {
        var serials = ViewModel.SelectedDevices.Select(d => d.Serial).ToList();
        if (!serials.Remove(device.Serial))
        {
            serials.Add(device.Serial);
        }
        // The last selected device stays selected; the device page needs at least one serial.
        return serials.Count == 0 ? Task.CompletedTask : SelectDevices([.. serials]);
    }

    /// <summary>
    /// Several devices are passed as repeated "serial" query values, as DevicePage reads them.
    /// </summary>
    private Task SelectDevices(params int[] serials)
    {
        return NavigateTo("device?" + string.Join("&", serials.Select(s => $"serial={s}")));
    }

    private Task SearchDevice() => NavigateTo("device/search");

    private async Task NavigateTo(string uri)
    {
        Navigation.NavigateTo(uri);
        await OnNavigationChanged.InvokeAsync();
    }
}
