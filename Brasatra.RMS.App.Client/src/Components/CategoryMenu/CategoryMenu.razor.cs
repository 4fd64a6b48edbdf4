/*
 * Draws a category menu from the Data parameter and keeps the selected category key in two-way
 * sync with the parent through SelectedCategoryKeyChanged. After parameters arrive, a missing or
 * unknown selection is replaced by the first entry's key and reported back. Clicking a category or
 * an extra entry first calls the injected swipe view model's EnableSwipe, then raises the matching
 * callback. A back action calls the browser history through JS interop.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Brasatra.RMS.App.Client.ViewModel.Extras;

namespace Brasatra.RMS.App.Client.Components.CategoryMenu;

public partial class CategoryMenu : ComponentBase
{
    private const string BackIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 11H7.83l5.59-5.59L12 4l-8 8 8 8 1.41-1.41L7.83 13H20v-2z\"/>";

    private const string SettingsIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19.43 12.98c.04-.32.07-.64.07-.98 0-.34-.03-.66-.07-.98l2.11-1.65c.19-.15.24-.42.12-.64l-2-3.46c-.09-.16-.26-.25-.44-.25-.06 0-.12.01-.17.03l-2.49 1c-.52-.4-1.08-.73-1.69-.98l-.38-2.65C14.46 2.18 14.25 2 14 2h-4c-.25 0-.46.18-.49.42l-.38 2.65c-.61.25-1.17.59-1.69.98l-2.49-1c-.06-.02-.12-.03-.18-.03-.17 0-.34.09-.43.25l-2 3.46c-.13.22-.07.49.12.64l2.11 1.65c-.04.32-.07.65-.07.98 0 .33.03.66.07.98l-2.11 1.65c-.19.15-.24.42-.12.64l2 3.46c.09.16.26.25.44.25.06 0 .12-.01.17-.03l2.49-1c.52.4 1.08.73 1.69.98l.38 2.65c.03.24.24.42.49.42h4c.25 0 .46-.18.49-.42l.38-2.65c.61-.25 1.17-.59 1.69-.98l2.49 1c.06.02.12.03.18.03.17 0 .34-.09.43-.25l2-3.46c.12-.22.07-.49-.12-.64l-2.11-1.65zm-1.98-1.71c.04.31.05.52.05.73 0 .21-.02.43-.05.73l-.14 1.13.89.7 1.08.84-.7 1.21-1.27-.51-1.04-.42-.9.68c-.43.32-.84.56-1.25.73l-1.06.43-.16 1.13-.2 1.35h-1.4l-.19-1.35-.16-1.13-1.06-.43c-.43-.18-.83-.41-1.23-.71l-.91-.7-1.06.43-1.27.51-.7-1.21 1.08-.84.89-.7-.14-1.13c-.03-.31-.05-.54-.05-.74s.02-.43.05-.73l.14-1.13-.89-.7-1.08-.84.7-1.21 1.27.51 1.04.42.9-.68c.43-.32.84-.56 1.25-.73l1.06-.43.16-1.13.2-1.35h1.39l.19 1.35.16 1.13 1.06.43c.43.18.83.41 1.23.71l.91.7 1.06-.43 1.27-.51.7 1.21-1.07.85-.89.7.14 1.13zM12 8c-2.21 0-4 1.79-4 4s1.79 4 4 4 4-1.79 4-4-1.79-4-4-4zm0 6c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2z\"/>";

    [Parameter]
    public required CategoryMenuData Data { get; set; }

    [Parameter]
    public object SelectedCategoryKey { get; set; } = null!;

    [Parameter]
    public EventCallback<object> SelectedCategoryKeyChanged { get; set; }

    [Parameter]
    public EventCallback<object> OnExtraSelected { get; set; }

    [Inject]
    SwipeAreaViewModel SwipeAreaViewModel { get; set; } = null!;
    [Inject]
    private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; } = null!;
    [Inject]
    private IJSRuntime JSRuntime { get; set; } = null!;

    /// <summary>
    /// Both keys are typed object, so == compares references, and an entry matches only if it holds
    /// the very instance in SelectedCategoryKey.
    /// </summary>
    bool IsSelected(CategoryMenuEntry entry)
    {
        return entry.Key == SelectedCategoryKey;
    }

    string GetIcon(CategoryMenuEntry entry)
    {
        // A fixed Icon wins; otherwise the selected or unselected variant is used, and an empty
        // string is returned if that is null. For example, with Icon null and the entry selected,
        // IconSelected is returned.
        return entry.Icon ?? (IsSelected(entry) ? entry.IconSelected : entry.IconUnselected) ?? string.Empty;
    }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // With no selection, or one not among the entries, the first entry's key is used, or null
        // if Entries is empty, and the parent is told.
        if (SelectedCategoryKey == null ||
            !Data.Entries.Any(e => e.Key == SelectedCategoryKey))
        {
            SelectedCategoryKey = Data.Entries.FirstOrDefault()?.Key!;
            await SelectedCategoryKeyChanged.InvokeAsync(SelectedCategoryKey);
        }
    }

    private async Task OnClickCategory(CategoryMenuEntry entry)
    {
        // Clicking the category that is already selected does nothing, so no swipe change or
        // callback happens.
        if (SelectedCategoryKey != entry.Key)
        {
            SwipeAreaViewModel.EnableSwipe();
            SelectedCategoryKey = entry.Key;
            await SelectedCategoryKeyChanged.InvokeAsync(SelectedCategoryKey);
        }
    }

    private async Task OnClickExtra(CategoryMenuExtraEntry entry)
    {
        // Extras leave the category selection unchanged and only pass their own key to the parent.
        SwipeAreaViewModel.EnableSwipe();
        await OnExtraSelected.InvokeAsync(entry.Key);
    }

    private async Task OnClickGoBack()
    {
        // The JavaScript function history.back is called, so the browser returns to the previous
        // history entry.
        await JSRuntime.InvokeVoidAsync("history.back");
    }
}
