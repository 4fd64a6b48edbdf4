/*
 * Renders a help page whose cards are chosen by substrings of the route's Help segment, under a
 * category menu that shows a back button and default extras. BuildRenderTree puts the menu above a
 * MudGrid and hands the grid BuildHelpCards as its child content. BuildHelpCard nests a grid item,
 * card, header and content, delegating to BuildCardHeader, BuildCardContent and BuildPrimaryText,
 * which resolve resource keys through the localizer. CategoryMenuData is created in
 * OnInitializedAsync. Extra selections from the menu come back through OnExtraSelected.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.Components.CategoryMenu;
using Brasatra.RMS.App.Client.Interfaces.Tools;
using Brasatra.RMS.App.Client.ViewModel.Extras;

namespace Brasatra.RMS.App.Client.Pages.Help
{
    /// <summary>
    /// The {Help} segment binds to the Help parameter. A single segment can contain several
    /// keywords, so one URL can show several help sections.
    /// </summary>
    [Route("/searchhelppage/{Help}")]
    public class SearchHelpPage : ComponentBase
    {
        /// <summary>
        /// SVG markup strings are passed directly as MudBlazor Icon values, so they must stay valid
        /// inner SVG content.
        /// </summary>
        private const string HelpIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11 18h2v-2h-2v2zm1-16C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8zm0-14c-2.21 0-4 1.79-4 4h2c0-1.1.9-2 2-2s2 .9 2 2c0 2-3 1.75-3 5h2c0-2.25 3-2.5 3-5 0-2.21-1.79-4-4-4z\"/>";
        private const string NotificationIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 16.5c-.83 0-1.5-.67-1.5-1.5h3c0 .83-.67 1.5-1.5 1.5zm5-2.5H7v-1l1-1v-2.61C8 9.27 9.03 7.47 11 7v-.5c0-.57.43-1 1-1s1 .43 1 1V7c1.97.47 3 2.28 3 4.39V14l1 1v1z\"/>";
        private const string ArrowIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M22,12c0-5.52-4.48-10-10-10S2,6.48,2,12c0,5.52,4.48,10,10,10S22,17.52,22,12z M12,13l-4,0v-2l4,0V8l4,4l-4,4V13z\"/></g>";
        /// <summary>
        /// Uses the MudBlazor palette CSS variable, so the text colour follows the active theme.
        /// </summary>
        private const string PrimaryTextStyle = "color:var(--mud-palette-primary)";

        [Inject] private IImageUrlLoader ImageUrlLoader { get; set; }
        [Inject] private SupportViewModel ViewModel { get; set; }
        [Inject] private NavigationManager Navigation { get; set; }
        [Inject] private IStringLocalizer<Lib.Resources.App> Localize { get; set; }

        /// <summary>
        /// The route always supplies this value. The empty default keeps the Contains checks in
        /// BuildHelpCards from failing if the page is built without it.
        /// </summary>
        [Parameter] public string Help { get; set; } = string.Empty;

        /// <summary>
        /// Assigned in OnInitializedAsync and passed unchanged to the menu on every render.
        /// </summary>
        private CategoryMenuData CategoryMenuData;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The menu's callback is typed as object because it reports extras of any kind.
            // OnExtraSelected filters them.
            builder.OpenComponent<Components.CategoryMenu.CategoryMenu>(0);
            builder.AddComponentParameter(1, "Data", CategoryMenuData);
            builder.AddComponentParameter(2, "OnExtraSelected", EventCallback.Factory.Create<object>(this, OnExtraSelected));
            builder.CloseComponent();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "pa-4");
            builder.AddAttribute(5, "style", "background-color:var(--mud-palette-background)");
            builder.OpenComponent<MudGrid>(6);
            builder.AddComponentParameter(7, "Spacing", 2);
            builder.AddComponentParameter(8, "Justify", Justify.FlexStart);
            // The method group is cast to RenderFragment, so the cards are built lazily inside the
            // grid's own render pass.
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)BuildHelpCards);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void BuildHelpCards(RenderTreeBuilder builder)
        {
            // Contains performs a case-sensitive substring match. If Help holds neither keyword,
            // the grid renders empty. If it holds both, all three cards appear in this order.
            if (Help.Contains("wifisearch"))
            {
                // The sequence arguments 0, 1 and 2 are fixed per card rather than per position.
                // This keeps the diff stable when a section is absent.
                BuildHelpCard(builder, 0, "min-height:400px;", "Help.EnableApMode",
                    [(NotificationIcon, "Help.ApModeTip"), (NotificationIcon, "Help.ApModeSymbol"), (ArrowIcon, "Common.PressButtonForSoftAp")],
                    "devices/RMS-LOG-W-T10-D-enable-soft-ap.png");
                // A null style leaves the card at its natural height. A null image path renders
                // the list only.
                BuildHelpCard(builder, 1, null, "Help.ScanThottling",
                    [(NotificationIcon, "Help.ScanThottlingInfo"), (ArrowIcon, "Help.ScanThottlingTip")],
                    null);
            }
            if (Help.Contains("modbusoffline"))
            {
                BuildHelpCard(builder, 2, "min-height:400px;", "Help.DeviceOffline",
                    [(NotificationIcon, "Help.DeviceOfflineTip"), (ArrowIcon, "Help.PluginUsbForWakeUp"), (ArrowIcon, "Help.PressButtonForWakeUp")],
                    "devices/RMS-LOG-W-T10-D-pair.png");
            }
        }

        private void BuildHelpCard(RenderTreeBuilder builder, int sequence, string? cardStyle, string titleKey, (string Icon, string TextKey)[] items, string? imagePath)
        {
            // The region gives each card its own sequence scope, so the nested builders can
            // restart numbering at 0 without colliding with the other cards.
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            // Grid columns take 12 of 12 on extra-small screens, 8 on medium and large screens,
            // and 6 on extra-large screens.
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddComponentParameter(2, "md", 8);
            builder.AddComponentParameter(3, "lg", 8);
            builder.AddComponentParameter(4, "xl", 6);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudCard>(0);
                // When no style is given, sequence 1 is skipped. Blazor accepts gaps because
                // sequences only need to stay in increasing order.
                if (cardStyle != null)
                    itemBuilder.AddComponentParameter(1, "Style", cardStyle);
                itemBuilder.AddComponentParameter(2, "ChildContent", (RenderFragment)(cardBuilder =>
                {
                    cardBuilder.OpenComponent<MudCardHeader>(0);
                    cardBuilder.AddComponentParameter(1, "CardHeaderContent", (RenderFragment)(headerBuilder => BuildCardHeader(headerBuilder, titleKey)));
                    cardBuilder.CloseComponent();
                    cardBuilder.OpenComponent<MudCardContent>(2);
                    cardBuilder.AddComponentParameter(3, "Class", "pt-2");
                    // items and imagePath are captured by the closure and read each time the card
                    // content re-renders.
                    cardBuilder.AddComponentParameter(4, "ChildContent", (RenderFragment)(contentBuilder => BuildCardContent(contentBuilder, items, imagePath)));
                    cardBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void BuildCardHeader(RenderTreeBuilder builder, string titleKey)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddComponentParameter(1, "Row", true);
            builder.AddComponentParameter(2, "AlignItems", AlignItems.Center);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(stackBuilder =>
            {
                stackBuilder.OpenComponent<MudIcon>(0);
                stackBuilder.AddComponentParameter(1, "Icon", HelpIcon);
                stackBuilder.CloseComponent();
                // Sequence 2 follows the icon's 0 and 1 inside this stack fragment.
                // BuildPrimaryText opens its own region there.
                BuildPrimaryText(stackBuilder, 2, Typo.h5, titleKey);
            }));
            builder.CloseComponent();
        }

        private void BuildCardContent(RenderTreeBuilder builder, (string Icon, string TextKey)[] items, string? imagePath)
        {
            builder.OpenComponent<MudList<string>>(0);
            builder.AddComponentParameter(1, "ReadOnly", true);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(listBuilder =>
            {
                // Every list item reuses sequence 0. This is the usual loop pattern, and the diff
                // matches items by their position in the array.
                foreach (var (icon, textKey) in items)
                {
                    listBuilder.OpenComponent<MudListItem<string>>(0);
                    listBuilder.AddComponentParameter(1, "Icon", icon);
                    // Items are read-only rows whose text is the localized key rendered in primary
                    // colour.
                    listBuilder.AddComponentParameter(2, "ChildContent", (RenderFragment)(itemBuilder => BuildPrimaryText(itemBuilder, 0, Typo.body1, textKey)));
                    listBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();

            // The image's sequences 3 to 7 continue after the list's 0 to 2, so the list and the
            // optional image never share numbers in this builder.
            if (imagePath != null)
            {
                builder.OpenComponent<MudImage>(3);
                // The relative path is turned into a usable URL by the injected loader rather than
                // being used as is.
                builder.AddComponentParameter(4, "Src", ImageUrlLoader.GetImageUrl(imagePath));
                builder.AddComponentParameter(5, "ObjectPosition", ObjectPosition.Center);
                builder.AddComponentParameter(6, "Class", "align-self-center");
                builder.AddComponentParameter(7, "Style", "max-height: 300px; max-width: 300px;");
                builder.CloseComponent();
            }
        }

        private void BuildPrimaryText(RenderTreeBuilder builder, int sequence, Typo typo, string key)
        {
            // The region lets callers place this text at any sequence number while its inner
            // numbering stays fixed at 0 to 3.
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", typo);
            builder.AddComponentParameter(2, "Style", PrimaryTextStyle);
            // The localizer result is converted to string and added as text content, not markup.
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, (string)Localize[key])));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        protected override async Task OnInitializedAsync()
        {
            // The base call completes without a pending task, so the menu data is in place before
            // the first render uses it.
            await base.OnInitializedAsync();

            // create category menudata
            CategoryMenuData = new CategoryMenuData
            {
                ShowBackButton = true,
                Entries = [],
                ExtraData = DefaultCategoryMenuExtra.CreateDefault(Localize, [])
            };
        }

        /// <summary>
        /// Only default extra categories are acted on. Any other key is ignored without error.
        /// </summary>
        public void OnExtraSelected(object key)
        {
            if (key is DefaultCategoryMenuExtra.DefaultExtraCategory cat)
                DefaultCategoryMenuExtra.HandleDefault(cat, Navigation, true);
        }
    }
}
