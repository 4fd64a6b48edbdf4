/*
 * Builds the USB search panel. An info alert shows the localized CCD warning, followed by the
 * shared BaseSearchComponent, typed with a string search parameter and SearchUsbViewModel. That
 * shared component does the scan and gets only its button label, icon and an empty help category
 * from here.
 */
using Brasatra.RMS.App.Client.Components.Device.Search.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Lib.Resources;

namespace Brasatra.RMS.App.Client.Components.Device.Search;

public class SearchUsb : ComponentBase
{
    /// <summary>
    /// SVG markup passed unchanged as the search button icon.
    /// </summary>
    private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

    [Inject] private IStringLocalizer<global::Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudAlert>(0);
        builder.AddComponentParameter(1, "Severity", Severity.Info);
        builder.AddComponentParameter(2, "Style", "width:100%");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(alert => alert.AddContent(4, (string)Localize["Common.CCDWarning"])));
        builder.CloseComponent();

        // The type arguments choose the USB view model. Searching itself happens inside
        // BaseSearchComponent.
        builder.OpenComponent<BaseSearchComponent<string, SearchUsbViewModel>>(6);
        builder.AddComponentParameter(7, "SearchButtonText", (string)Localize["Common.ScanUsb"]);
        builder.AddComponentParameter(8, "SearchButtonIcon", SearchIcon);
        builder.AddComponentParameter(9, "HelpCategory", "");
        builder.CloseComponent();
    }
}
