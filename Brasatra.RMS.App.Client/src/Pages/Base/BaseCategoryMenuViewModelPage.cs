/*
 * Gives a page a category menu whose selection stays in step with the selectedCategory query
 * parameter. A derived page supplies the entries through CreateMenuEntries. The menu is built at
 * initialization and again whenever RecreateCategoryMenuData is called. On each parameter set, the
 * query value is matched to an entry by KeyNavigation. Each assignment to SelectedCategoryKey
 * writes that entry's KeyNavigation back into the URL, so the query and the selection follow each
 * other.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.Components.Base;
using Brasatra.RMS.App.Client.Components.CategoryMenu;
using Brasatra.RMS.App.Client.ViewModel.Base;
using Brasatra.RMS.App.Lib.Resources;

namespace Brasatra.RMS.App.Client.Pages.Base;

public abstract class BaseCategoryMenuViewModelPage<TViewModel> : BaseViewModelComponent<TViewModel>
    where TViewModel : BaseViewModel
{
    [Inject] public required NavigationManager Navigation { get; set; }
    [Inject] public required IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; }

    [SupplyParameterFromQuery(Name = "selectedCategory")]
    public required string? SelectedCategoryName { get; set; }
    
    private object? _selectedCategoryKey;
    
    /// <summary>
    /// The setter rewrites the URL as well as storing the key; a key that matches no entry, null
    /// included, leaves the URL unchanged.
    /// </summary>
    protected object? SelectedCategoryKey
    {
        get => _selectedCategoryKey;
        set
        {
            _selectedCategoryKey = value;
            SetUrlByCategory(value);
        }
    }
    
    protected CategoryMenuData CategoryMenuData { get; private set; } = null!;

    protected abstract ICollection<CategoryMenuEntry> CreateMenuEntries();

    protected virtual CategoryMenuData CreateCategoryMenuData() => new()
    {
        ShowBackButton = false,
        Entries = CreateMenuEntries().ToList(),
        ExtraData = DefaultCategoryMenuExtra.CreateDefault(Localize,[])
    };

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        
        RecreateCategoryMenuData();
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // A built menu with no entries leaves the current selection untouched.
        if (CategoryMenuData?.Entries.Count == 0)
        {
            return;
        }

        // When the query has no category but the current key matches an entry, the key is written
        // into the URL instead of being cleared. For example, key typeof(X) with KeyNavigation "X"
        // and no query value navigates to ?selectedCategory=X.
        if (string.IsNullOrWhiteSpace(SelectedCategoryName) && SetUrlByCategory(SelectedCategoryKey))
        {
            return;
        }

        // A query name that matches no entry, a missing one included, sets the key to null, which
        // the setter does not put into the URL.
        SelectedCategoryKey = CategoryMenuData.Entries
            .Find(e => e.KeyNavigation == SelectedCategoryName)
            ?.Key;
    }

    protected void OnExtraSelected(object key)
    {
        if (key is DefaultCategoryMenuExtra.DefaultExtraCategory extraKey)
        {
            DefaultCategoryMenuExtra.HandleDefault(extraKey, Navigation, false);
        }
    }

    protected void RecreateCategoryMenuData()
    {
        CategoryMenuData = CreateCategoryMenuData();
    }
    
    private bool SetUrlByCategory(object? categoryKey)
    {
        // Keys are compared with object ==, that is by reference, which matches Type keys because
        // typeof yields one instance per type.
        var destinationCategory = CategoryMenuData?.Entries.Find(e => e.Key == categoryKey);

        if (destinationCategory != null)
        {
            SetUrlByCategoryKey(destinationCategory.KeyNavigation);
            return true;
        }

        return false;
    }

    private void SetUrlByCategoryKey(string keyNavigation)
    {
        var currentUrl = Navigation.Uri;
        var url = Navigation.GetUriWithQueryParameter("selectedCategory", keyNavigation);
        if (currentUrl != url)
        {
            // The history entry is replaced rather than added only while the query has no
            // selectedCategory at all. Filling in the first category therefore adds no back step,
            // while a change from an existing value adds one.
            Navigation.NavigateTo(url, replace: SelectedCategoryName == null);
        }
    }
}
