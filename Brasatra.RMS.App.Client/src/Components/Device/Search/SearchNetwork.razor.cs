/*
 * Renders the shared search component for network scans and adds an IP address text field beneath
 * it as extra content. The button label is recomputed on each render: an empty or whitespace
 * address gives the LAN-scan text, and anything else gives the single-IP text. The base component
 * reads the typed address through a delegate. Its view model's SearchInProgress flag disables the
 * field while a search runs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.Components.Device.Search.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;

namespace Brasatra.RMS.App.Client.Components.Device.Search
{
    public class SearchNetwork : ComponentBase
    {
        private const string SearchIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.5 14h-.79l-.28-.27C15.41 12.59 16 11.11 16 9.5 16 5.91 13.09 3 9.5 3S3 5.91 3 9.5 5.91 16 9.5 16c1.61 0 3.09-.59 4.23-1.57l.27.28v.79l5 4.99L20.49 19l-4.99-5zm-6 0C7.01 14 5 11.99 5 9.5S7.01 5 9.5 5 14 7.01 14 9.5 11.99 14 9.5 14z\"/>";

        #region General

        private string? IPAddress;

        #endregion

        [Inject]
        private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The field uses Immediate, and its ValueChanged callback targets this component, so
            // each keystroke re-renders here. The label therefore switches as soon as the box is
            // cleared or filled.
            string buttonText = string.IsNullOrWhiteSpace(IPAddress)
                ? Localize["Common.ScanLan"]
                : Localize["Common.ScanIp"];

            builder.OpenComponent<BaseSearchComponent<string, SearchNetworkViewModel>>(0);
            builder.AddComponentParameter(1, "SearchButtonText", buttonText);
            builder.AddComponentParameter(2, "SearchButtonIcon", SearchIcon);
            // The lambda reads the field when it is invoked, so the base component gets the
            // current address rather than the value captured at render time.
            builder.AddComponentParameter(3, "GetSearchParameter", new System.Func<string?>(() => IPAddress));
            builder.AddComponentParameter(4, "HelpCategory", "");
            builder.AddAttribute(5, "ExtraContent", (RenderFragment<SearchNetworkViewModel>)(context => content =>
            {
                content.OpenComponent<MudTextField<string>>(6);
                content.AddComponentParameter(7, "Immediate", true);
                content.AddComponentParameter(8, "Disabled", context.SearchInProgress);
                content.AddComponentParameter(9, "Label", (string)Localize["Common.IpAddress"]);
                content.AddComponentParameter(10, "HelperText", (string)Localize["Common.SearchOnSpecificIpAddress"]);
                content.AddComponentParameter(11, "Variant", Variant.Outlined);
                content.AddComponentParameter(12, "Value", IPAddress);
                content.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
                {
                    IPAddress = value;
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
