/*
 * Renders a Wi-Fi scan search by hosting the generic BaseSearchComponent with a
 * SearchWifiParameter and SearchWifiViewModel, and adds inputs for an IP address and a serial
 * number. Each instance creates one SearchWifiParameter in its constructor. The two text fields
 * write into it through their ValueChanged callbacks, and the base component is given GetParameter
 * so it can read those values. The base component supplies the view model as the ExtraContent
 * context, and its SearchInProgress flag disables both inputs.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.Components.Device.Search.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;
using Brasatra.RMS.App.Lib.Resources;
using MudBlazor;

namespace Brasatra.RMS.App.Client.Components.Device.Search;

public class SearchWifi : ComponentBase
{
    private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

    [Inject]
    private IStringLocalizer<Lib.Resources.App> Localize { get; set; } = null!;

    /// <summary>
    /// Created once per component and updated in place by the field callbacks, so the values
    /// persist across re-renders.
    /// </summary>
    private SearchWifiParameter Parameter;

    public SearchWifi()
    {
        Parameter = new SearchWifiParameter();
    }

    public SearchWifiParameter GetParameter()
    {
        return Parameter;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<BaseSearchComponent<SearchWifiParameter, SearchWifiViewModel>>(0);
        builder.AddComponentParameter(1, "SearchButtonText", (string)Localize["Common.ScanWifi"]);
        builder.AddComponentParameter(2, "SearchButtonIcon", SearchIcon);
        // A delegate is passed instead of the object, so the base component reads Parameter when
        // it invokes GetParameter rather than when parameters are set.
        builder.AddComponentParameter(3, "GetSearchParameter", new Func<SearchWifiParameter>(GetParameter));
        builder.AddComponentParameter(4, "HelpCategory", "wifisearch");
        // The base component invokes this fragment with its current view model, which reaches
        // BuildExtraContent as context.
        builder.AddAttribute(5, "ExtraContent",
            (RenderFragment<SearchWifiViewModel>)(context => contentBuilder => BuildExtraContent(contentBuilder, context)));
        builder.CloseComponent();
    }

    private void BuildExtraContent(RenderTreeBuilder builder, SearchWifiViewModel context)
    {
        // Sequence numbers continue from 6 through 24 and must stay constant literals, because the
        // Blazor renderer diffs frames by them.
        builder.OpenComponent<MudTextField<string>>(6);
        builder.AddComponentParameter(7, "data-testid", "searchby-ip-input");
        // With Immediate, the field raises ValueChanged as the user types instead of only when it
        // loses focus.
        builder.AddComponentParameter(8, "Immediate", true);
        builder.AddComponentParameter(9, "Disabled", context.SearchInProgress);
        builder.AddComponentParameter(10, "Label", (string)Localize["Common.IpAddress"]);
        builder.AddComponentParameter(11, "HelperText", (string)Localize["Common.SearchOnSpecificIpAddress"]);
        builder.AddComponentParameter(12, "Variant", Variant.Outlined);
        builder.AddComponentParameter(13, "Value", Parameter.IpAddress);
        builder.AddComponentParameter(14, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => Parameter.IpAddress = value));
        builder.CloseComponent();

        builder.AddMarkupContent(15, "\r\n    ");

        // The nullable type lets an empty field map to null rather than 0.
        builder.OpenComponent<MudTextField<int?>>(16);
        builder.AddComponentParameter(17, "data-testid", "searchby-serial-input");
        builder.AddComponentParameter(18, "Immediate", true);
        builder.AddComponentParameter(19, "Disabled", context.SearchInProgress);
        builder.AddComponentParameter(20, "Label", (string)Localize["Common.Serial"]);
        builder.AddComponentParameter(21, "HelperText", (string)Localize["Common.SearchByDeviceSerial"]);
        builder.AddComponentParameter(22, "Variant", Variant.Outlined);
        builder.AddComponentParameter(23, "Value", Parameter.Serial);
        builder.AddComponentParameter(24, "ValueChanged",
            EventCallback.Factory.Create<int?>(this, value => Parameter.Serial = value));
        builder.CloseComponent();
    }
}
