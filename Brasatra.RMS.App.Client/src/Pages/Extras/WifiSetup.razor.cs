/*
 * Page served at /wifisetup that shows a category menu with a back button and default extras,
 * loads its view model's configuration on startup, and rerenders when the view model reports
 * property changes. Choices from the menu's default extras go to shared navigation handling. When
 * the page is disposed, the Wi-Fi configuration is saved before the base disposal runs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.Components.Base;
using Brasatra.RMS.App.Client.Components.CategoryMenu;
using Brasatra.RMS.App.Client.ViewModel.Extras;
using Brasatra.RMS.App.Lib.Resources;

namespace Brasatra.RMS.App.Client.Pages.Extras;

[Route("/wifisetup")]
public partial class WifiSetup : BaseViewModelComponent<WifiSetupViewModel>, IAsyncDisposable
{
    private CategoryMenuData CategoryMenuData;

    [Inject]
    private NavigationManager Navigation { get; set; }

    [Inject]
    private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        CategoryMenuData = new()
        {
            ShowBackButton = true,
            Entries = new(),
            ExtraData = DefaultCategoryMenuExtra.CreateDefault(Localize)
        };

        await ViewModel.LoadConfiguration();
    }

    public void OnExtraSelected(object key)
    {
        // Keys of any other type are ignored.
        if (key is not DefaultCategoryMenuExtra.DefaultExtraCategory extraCategory)
            return;

        DefaultCategoryMenuExtra.HandleDefault(extraCategory, Navigation, true);
    }

    protected override Task HandlePropertyChanged(string name)
    {
        // InvokeAsync runs the rerender on the renderer's dispatcher, because change notifications
        // may arrive off it; the call is not awaited.
        InvokeAsync(StateHasChanged);
        return Task.CompletedTask;
    }

    public async ValueTask DisposeAsync()
    {
        // Saving happens only when a view model exists, and always before Dispose.
        if (ViewModel != null)
            await ViewModel.SaveWifiConfiguration();
        Dispose();
    }
}
