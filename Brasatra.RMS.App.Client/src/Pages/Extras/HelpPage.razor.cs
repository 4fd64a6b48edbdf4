/*
 * Renders the help page at /help as a category menu followed by a card that holds a localized
 * header and four buttons. Each button opens an external help link through the device platform
 * service. OnInitializedAsync builds the menu data before the first render. BuildRenderTree then
 * writes the render tree by hand with nested RenderFragment lambdas, and AddLinkButton emits each
 * button inside its own region. Link URLs come from the injected DeviceInfoFile and are read only
 * when a button is clicked. Extra menu selections are handed to the shared default handler.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.Components.CategoryMenu;
using Brasatra.RMS.App.Client.Tools.Firmware;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;

namespace Brasatra.RMS.App.Client.Pages.Extras
{
    [Route("/help")]
    public class HelpPage : ComponentBase
    {
        /// <summary>
        /// SVG path markup given to MudIcon as its Icon value in the card header.
        /// </summary>
        private const string HelpIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11 18h2v-2h-2v2zm1-16C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8zm0-14c-2.21 0-4 1.79-4 4h2c0-1.1.9-2 2-2s2 .9 2 2c0 2-3 1.75-3 5h2c0-2.25 3-2.5 3-5 0-2.21-1.79-4-4-4z\"/>";

        /// <summary>
        /// SVG path markup used as the StartIcon of every link button.
        /// </summary>
        private const string OpenInNewIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 19H5V5h7V3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2v-7h-2v7zM14 3v2h3.59l-9.83 9.83 1.41 1.41L19 6.41V10h2V3h-7z\"/>";

        /// <summary>
        /// Whitespace text emitted between the link buttons. Each occurrence takes its own sequence
        /// number in the button stack.
        /// </summary>
        private const string ButtonSeparator = "\r\n                        ";

        [Inject] private DeviceInfoFile InfoFile { get; set; }
        [Inject] private IDevicePlatformService DevicePlatformService { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }
        [Inject] private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; }

        /// <summary>
        /// Assigned in OnInitializedAsync. Because ComponentBase.OnInitializedAsync completes
        /// synchronously, the assignment happens before the first render.
        /// </summary>
        private CategoryMenuData CategoryMenuData;

        protected async override Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            // With no Entries, the menu shows only the back button and the default extras. The
            // empty collection passed to CreateDefault supplies no additional items.
            CategoryMenuData = new CategoryMenuData()
            {
                ShowBackButton = true,
                Entries = [
                ],
                ExtraData = DefaultCategoryMenuExtra.CreateDefault(Localize,[])
            };
        }

        /// <summary>
        /// Receives the key of the extra the user chose in the menu. Any key that is not a
        /// DefaultExtraCategory is ignored, so foreign keys do nothing.
        /// </summary>
        public void OnExtraSelected(object key)
        {
            if (key is not DefaultCategoryMenuExtra.DefaultExtraCategory dKey)
                return;
            DefaultCategoryMenuExtra.HandleDefault(dKey, Navigation, true);
        }

        /// <summary>
        /// Sequence numbers must stay fixed for each source position so the renderer can diff
        /// frames across renders. The outer tree uses 0 to 41, and the buttons start their regions
        /// at 42.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CategoryMenu>(0);
            builder.AddAttribute(1, "Data", CategoryMenuData);
            builder.AddAttribute(2, "OnExtraSelected", EventCallback.Factory.Create<object>(this, OnExtraSelected));
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n\r\n");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "pa-4");
            builder.AddAttribute(6, "style", "background-color:var(--mud-palette-background)");
            builder.OpenComponent<MudGrid>(7);
            builder.AddAttribute(8, "Spacing", 2);
            builder.AddAttribute(9, "Justify", Justify.FlexStart);
            // Each nested fragment gets its own builder, but its sequence numbers continue the
            // outer count so none repeat within this method.
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<MudItem>(11);
                gridBuilder.AddAttribute(12, "xs", 12);
                gridBuilder.AddAttribute(13, "md", 8);
                gridBuilder.AddAttribute(14, "lg", 8);
                gridBuilder.AddAttribute(15, "xl", 6);
                gridBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(itemBuilder =>
                {
                    itemBuilder.OpenComponent<MudCard>(17);
                    itemBuilder.AddAttribute(18, "Style", "min-height:400px;");
                    itemBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(cardBuilder =>
                    {
                        cardBuilder.OpenComponent<MudCardHeader>(20);
                        cardBuilder.AddAttribute(21, "CardHeaderContent", (RenderFragment)(headerBuilder =>
                        {
                            headerBuilder.OpenComponent<MudStack>(22);
                            headerBuilder.AddAttribute(23, "Row", true);
                            headerBuilder.AddAttribute(24, "AlignItems", AlignItems.Center);
                            headerBuilder.AddAttribute(25, "ChildContent", (RenderFragment)(stackBuilder =>
                            {
                                stackBuilder.OpenComponent<MudIcon>(26);
                                stackBuilder.AddAttribute(27, "Icon", HelpIcon);
                                stackBuilder.CloseComponent();
                                stackBuilder.AddMarkupContent(28, "\r\n                            ");
                                stackBuilder.OpenComponent<MudText>(29);
                                stackBuilder.AddAttribute(30, "Typo", Typo.h5);
                                stackBuilder.AddAttribute(31, "Style", "color:var(--mud-palette-primary)");
                                stackBuilder.AddAttribute(32, "ChildContent", (RenderFragment)(textBuilder =>
                                {
                                    // The cast uses LocalizedString's implicit conversion. If the
                                    // key has no resource, the key name itself is shown.
                                    textBuilder.AddContent(33, (string)Localize["Common.Help"]);
                                }));
                                stackBuilder.CloseComponent();
                            }));
                            headerBuilder.CloseComponent();
                        }));
                        cardBuilder.CloseComponent();
                        cardBuilder.AddMarkupContent(34, "\r\n                ");
                        cardBuilder.OpenComponent<MudCardContent>(35);
                        cardBuilder.AddAttribute(36, "Class", "pt-2");
                        cardBuilder.AddAttribute(37, "ChildContent", (RenderFragment)(contentBuilder =>
                        {
                            contentBuilder.OpenComponent<MudStack>(38);
                            contentBuilder.AddAttribute(39, "Spacing", 1);
                            // This caps the button column at 250px when the font size is 16px
                            // (15.625 × 16).
                            contentBuilder.AddAttribute(40, "Style", "max-width:15.625em");
                            contentBuilder.AddAttribute(41, "ChildContent", (RenderFragment)(buttonsBuilder =>
                            {
                                // The URL is passed as a lambda, so HelpPageLinks is read at click
                                // time rather than when the page renders.
                                AddLinkButton(buttonsBuilder, 42, () => InfoFile.HelpPageLinks.ForumUrl, "help-helpcenter", "Common.Forum");
                                buttonsBuilder.AddMarkupContent(43, ButtonSeparator);
                                AddLinkButton(buttonsBuilder, 44, () => InfoFile.HelpPageLinks.VideosUrl, "help-videos", "Common.Videos");
                                buttonsBuilder.AddMarkupContent(45, ButtonSeparator);
                                AddLinkButton(buttonsBuilder, 46, () => InfoFile.HelpPageLinks.ManualStandardUrl, "help-manuals", "Common.OnlineManual");
                                buttonsBuilder.AddMarkupContent(47, ButtonSeparator);
                                AddLinkButton(buttonsBuilder, 48, () => InfoFile.HelpPageLinks.SupportUrl, "help-emailsupport", "Common.Support");
                            }));
                            contentBuilder.CloseComponent();
                        }));
                        cardBuilder.CloseComponent();
                    }));
                    itemBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Adds one filled link button at the given sequence position. OpenRegion starts a new
        /// sequence space at 0, so all four calls can reuse numbers 0 to 8 without clashing. For
        /// example, the forum button sits at outer position 42, and its inner attributes run from 0
        /// to 8.
        /// </summary>
        private void AddLinkButton(RenderTreeBuilder builder, int sequence, Func<string> url, string testId, string captionKey)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudButton>(0);
            // url() is evaluated on every click. Because the callback targets this component, it
            // re-renders after the awaited call finishes.
            builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, async () => await DevicePlatformService.OpenUrlInBrowser(url())));
            builder.AddAttribute(2, "StartIcon", OpenInNewIcon);
            builder.AddAttribute(3, "Variant", Variant.Filled);
            builder.AddAttribute(4, "Color", Color.Primary);
            builder.AddAttribute(5, "Class", "button-left-aligned");
            // Sets a data-testid attribute, such as help-videos, that identifies this button in
            // the rendered markup.
            builder.AddAttribute(6, "data-testid", testId);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(captionBuilder =>
            {
                // The caption is looked up from captionKey on each render, so a change of culture
                // takes effect on the next render.
                captionBuilder.AddContent(8, (string)Localize[captionKey]);
            }));
            builder.CloseComponent();
            // CloseRegion must pair with the OpenRegion above, or the outer sequence numbering
            // would be corrupted.
            builder.CloseRegion();
        }
    }
}
