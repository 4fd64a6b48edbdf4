/*
 * A Blazor page at /rmssetup that loads the view model's configuration when initialized and saves
 * it when disposed. It shows a category menu with a back button and the default extras, and passes
 * extra selections to the default navigation handler. Property changes from the view model trigger
 * a re-render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.Components.Base;
using Brasatra.RMS.App.Client.Components.CategoryMenu;
using Brasatra.RMS.App.Client.ViewModel.Extras;
using Brasatra.RMS.App.Lib.Resources;

namespace Brasatra.RMS.App.Client.Pages.Extras;

[Route("/rmssetup")]
public partial class RmsSetup : BaseViewModelComponent<RmsSetupViewModel>, IAsyncDisposable
{
    [Inject] private NavigationManager Navigation { get; set; }

    [Inject] private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; }

    [Inject] private RmsConnectionTester ConnectionTester { get; set; }

    private CategoryMenuData CategoryMenuData;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        CategoryMenuData = new CategoryMenuData()
        {
            ShowBackButton = true,
            Entries = [],
            ExtraData = DefaultCategoryMenuExtra.CreateDefault(Localize),
        };

        await ViewModel.LoadConfiguration();
    }

    public void OnExtraSelected(object key)
    {
        // Keys that are not default extra categories are ignored.
        if (key is not DefaultCategoryMenuExtra.DefaultExtraCategory extraCategory)
            return;

        DefaultCategoryMenuExtra.HandleDefault(extraCategory, Navigation, true);
    }

    protected override Task HandlePropertyChanged(string name)
    {
        // InvokeAsync runs the re-render on the renderer's synchronization context, since the
        // change may be raised off it; the call is not awaited.
        InvokeAsync(StateHasChanged);
        return Task.CompletedTask;
    }

    public async ValueTask DisposeAsync()
    {
        if (ViewModel is not null)
        {
            // Saving comes before Dispose, so leaving the page persists edits; it is skipped when
            // no view model exists.
            await ViewModel.SaveRmsConfiguration();
        }

        Dispose();
    }
}
