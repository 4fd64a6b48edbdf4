/*
 * Renders the shared search component for QR-code scans, passing only a localized button label,
 * the icon markup and ClearBeforeSearch set to false.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Brasatra.RMS.App.Client.Components.Device.Search.Base;
using Brasatra.RMS.App.Client.ViewModel.Device.Search;

namespace Brasatra.RMS.App.Client.Components.Device.Search
{
    public class SearchQrCode : Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Raw SVG child elements, with no enclosing svg tag, passed as the button icon.
        /// </summary>
        private const string QrCodeIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><path d=\"M15,21h-2v-2h2V21z M13,14h-2v5h2V14z M21,12h-2v4h2V12z M19,10h-2v2h2V10z M7,12H5v2h2V12z M5,10H3v2h2V10z M12,5h2V3h-2V5 z M4.5,4.5v3h3v-3H4.5z M9,9H3V3h6V9z M4.5,16.5v3h3v-3H4.5z M9,21H3v-6h6V21z M16.5,4.5v3h3v-3H16.5z M21,9h-6V3h6V9z M19,19v-3 l-4,0v2h2v3h4v-2H19z M17,12l-4,0v2h4V12z M13,10H7v2h2v2h2v-2h2V10z M14,9V7h-2V5h-2v4L14,9z M6.75,5.25h-1.5v1.5h1.5V5.25z M6.75,17.25h-1.5v1.5h1.5V17.25z M18.75,5.25h-1.5v1.5h1.5V5.25z\"/>";

        [Inject]
        private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<BaseSearchComponent<string, SearchQrCodeViewModel>>(0);
            builder.AddComponentParameter(1, "SearchButtonText", (string)Localize["Common.ScanQrCode"]);
            builder.AddComponentParameter(2, "SearchButtonIcon", QrCodeIcon);
            // Unlike the network search, no search-parameter delegate, help category or extra
            // content is passed here, so this component adds no input field or parameter source.
            builder.AddComponentParameter(3, "ClearBeforeSearch", false);
            builder.CloseComponent();
        }
    }
}
