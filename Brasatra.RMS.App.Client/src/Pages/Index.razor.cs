/*
 * Start page that redirects after rendering: to the first device's page when the injected devices
 * view model holds any devices, or else to the device search page.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using Brasatra.RMS.App.Client.ViewModel.Device;

namespace Brasatra.RMS.App.Client.Pages;

[Route("/")]
public partial class Index : ComponentBase
{
    [Inject]
    private DevicesViewModel DevicesViewModel { get; set; }
    [Inject]
    private NavigationManager Navigation { get; set; }
    /// <summary>
    /// firstRender is never checked, so the redirect is issued after every render, not only the
    /// first.
    /// </summary>
    protected override void OnAfterRender(bool firstRender)
    {
        if (DevicesViewModel.Devices.Any())
        {
            var device = DevicesViewModel.Devices.First();
            // The third argument replaces the start page in history, so Back never returns here.
            Navigation.NavigateTo($"device?serial={device.Serial}", false, true);
        }
        else
        {
            Navigation.NavigateTo("device/search", false, true);
        }
    }
}
