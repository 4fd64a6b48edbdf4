namespace Brasatra.RMS.App.Client.Pages.Extras;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.Components.CategoryMenu;

using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.App.Lib.Resources;

/// <summary>
/// The template has no route parameters, so the page gets no values from the URL.
/// </summary>
[Route("/about")]
public class AboutPage : ComponentBase
{
    /// <summary>
    /// Passed only to the header MudIcon. The string is used as the icon's content exactly as
    /// written.
    /// </summary>
    private const string SettingsIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19.43 12.98c.04-.32.07-.64.07-.98 0-.34-.03-.66-.07-.98l2.11-1.65c.19-.15.24-.42.12-.64l-2-3.46c-.09-.16-.26-.25-.44-.25-.06 0-.12.01-.17.03l-2.49 1c-.52-.4-1.08-.73-1.69-.98l-.38-2.65C14.46 2.18 14.25 2 14 2h-4c-.25 0-.46.18-.49.42l-.38 2.65c-.61.25-1.17.59-1.69.98l-2.49-1c-.06-.02-.12-.03-.18-.03-.17 0-.34.09-.43.25l-2 3.46c-.13.22-.07.49.12.64l2.11 1.65c-.04.32-.07.65-.07.98 0 .33.03.66.07.98l-2.11 1.65c-.19.15-.24.42-.12.64l2 3.46c.09.16.26.25.44.25.06 0 .12-.01.17-.03l2.49-1c.52.4 1.08.73 1.69.98l.38 2.65c.03.24.24.42.49.42h4c.25 0 .46-.18.49-.42l.38-2.65c.61-.25 1.17-.59 1.69-.98l2.49 1c.06.02.12.03.18.03.17 0 .34-.09.43-.25l2-3.46c.12-.22.07-.49-.12-.64l-2.11-1.65zm-1.98-1.71c.04.31.05.52.05.73 0 .21-.02.43-.05.73l-.14 1.13.89.7 1.08.84-.7 1.21-1.27-.51-1.04-.42-.9.68c-.43.32-.84.56-1.25.73l-1.06.43-.16 1.130-.2 1.35h-1.4l-.19-1.35-.16-1.13-1.06-.43c-.43-.18-.83-.41-1.23-.71l-.91-.7-1.06.43-1.27.51-.7-1.21 1.08-.84.89-.7-.14-1.13c-.03-.31-.05-.54-.05-.74s.02-.43.05-.73l.14-1.13-.89-.7-1.08-.84.7-1.21 1.27.51 1.04.42.9-.68c.43-.32.84-.56 1.25-.73l1.06-.43.16-1.13.2-1.35h1.39l.19 1.35.16 1.13 1.06.43c.43.18.83.41 1.23.71l.91.7 1.06-.43 1.27-.51.7 1.21-1.07.85-.89.7.14 1.13zM12 8c-2.21 0-4 1.79-4 4s1.79 4 4 4 4-1.79 4-4-1.79-4-4-4zm0 6c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2z\"/>";

    /// <summary>
    /// The framework sets the injected properties before OnInitializedAsync runs, so both that
    /// method and the render tree can use them.
    /// </summary>
    [Inject]
    private IDevicePlatformService DevicePlatformService { get; set; }

    [Inject]
    private NavigationManager Navigation { get; set; }

    [Inject]
    private IStringLocalizer<Brasatra.RMS.App.Lib.Resources.App> Localize { get; set; }

    /// <summary>
    /// Built once per component instance, and the same object is passed to the menu on every render
    /// after that.
    /// </summary>
    private CategoryMenuData CategoryMenuData;

    /// <summary>
    /// Sequence numbers must stay constant for each source position and increase through the
    /// method, nested fragments included, because the renderer diffs frames by them. Give new
    /// frames new numbers rather than renumbering existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // CategoryMenuData is null until OnInitializedAsync assigns it, so this depends on that
        // assignment finishing before the first render.
        builder.OpenComponent<CategoryMenu>(0);
        builder.AddComponentParameter(1, "Data", this.CategoryMenuData);
        // The callback is created with this page as its receiver, so the framework re-renders the
        // page after OnExtraSelected returns.
        builder.AddComponentParameter(2, "OnExtraSelected", EventCallback.Factory.Create<object>(this, this.OnExtraSelected));
        builder.CloseComponent();
        // This holds only whitespace. It still needs its own sequence number so the frames after
        // it keep stable positions.
        builder.AddMarkupContent(3, "\r\n\r\n");

        // The wrapper div adds MudBlazor padding and takes its background from the theme palette
        // variable, so it follows the active theme.
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "pa-4");
        builder.AddAttribute(6, "style", "background-color:var(--mud-palette-background)");

        builder.OpenComponent<MudGrid>(7);
        builder.AddComponentParameter(8, "Spacing", 2);
        builder.AddComponentParameter(9, "Justify", Justify.FlexStart);
        // The lambda is not run here. MudGrid invokes it later with its own builder, and because
        // it captures this, values such as Localize are read when the fragment renders.
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(gridBuilder =>
        {
            gridBuilder.OpenComponent<MudItem>(11);
            // The widths are in 12-column units: the card fills the row on xs, takes 8 of 12
            // columns on md and lg, and half the row (6) on xl.
            gridBuilder.AddComponentParameter(12, "xs", 12);
            gridBuilder.AddComponentParameter(13, "md", 8);
            gridBuilder.AddComponentParameter(14, "lg", 8);
            gridBuilder.AddComponentParameter(15, "xl", 6);
            gridBuilder.AddAttribute(16, "ChildContent", (RenderFragment)(itemBuilder =>
            {
                itemBuilder.OpenComponent<MudCard>(17);
                // The fixed minimum height keeps the card the same size whatever length the
                // content has.
                itemBuilder.AddComponentParameter(18, "Style", "min-height:400px;");
                itemBuilder.AddAttribute(19, "ChildContent", (RenderFragment)(cardBuilder =>
                {
                    cardBuilder.OpenComponent<MudCardHeader>(20);
                    // The header uses the CardHeaderContent slot, not ChildContent, so it renders
                    // in the card's header area.
                    cardBuilder.AddAttribute(21, "CardHeaderContent", (RenderFragment)(headerBuilder =>
                    {
                        headerBuilder.OpenComponent<MudStack>(22);
                        // Row with centered alignment places the icon and the title side by side
                        // on one vertical center line.
                        headerBuilder.AddComponentParameter(23, "Row", true);
                        headerBuilder.AddComponentParameter(24, "AlignItems", AlignItems.Center);
                        headerBuilder.AddAttribute(25, "ChildContent", (RenderFragment)(stackBuilder =>
                        {
                            stackBuilder.OpenComponent<MudIcon>(26);
                            // The icon is inner SVG markup rendered as given, so it must stay
                            // well-formed path elements.
                            stackBuilder.AddComponentParameter(27, "Icon", SettingsIcon);
                            stackBuilder.CloseComponent();
                            stackBuilder.AddMarkupContent(28, "\r\n                            ");
                            stackBuilder.OpenComponent<MudText>(29);
                            stackBuilder.AddComponentParameter(30, "Typo", Typo.h5);
                            stackBuilder.AddComponentParameter(31, "Style", "color:var(--mud-palette-primary)");
                            stackBuilder.AddAttribute(32, "ChildContent", (RenderFragment)(titleBuilder =>
                            {
                                // Value is the localized text. AddContent with a string renders it
                                // as encoded text, not markup.
                                titleBuilder.AddContent(33, this.Localize["Common.AboutRmsApp"].Value);
                            }));
                            stackBuilder.CloseComponent();
                        }));
                        headerBuilder.CloseComponent();
                    }));
                    cardBuilder.CloseComponent();
                    cardBuilder.AddMarkupContent(34, "\r\n                ");

                    cardBuilder.OpenComponent<MudCardContent>(35);
                    cardBuilder.AddComponentParameter(36, "Class", "pt-2");
                    cardBuilder.AddAttribute(37, "ChildContent", (RenderFragment)(contentBuilder =>
                    {
                        contentBuilder.OpenComponent<MudText>(38);
                        contentBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(versionBuilder =>
                        {
                            // The label, a single space and the version are separate text frames
                            // that render as one line, in the form "<label> <version>".
                            versionBuilder.AddContent(40, this.Localize["Common.Version"].Value);
                            versionBuilder.AddContent(41, " ");
                            // This is queried again on every render, not cached.
                            versionBuilder.AddContent(42, this.DevicePlatformService.GetAppVersion());
                        }));
                        // Each Close call has to match the most recent open Open on the same
                        // builder, or the frame tree becomes unbalanced.
                        contentBuilder.CloseComponent();
                        contentBuilder.AddMarkupContent(43, "\r\n                    ");
                        contentBuilder.OpenComponent<MudText>(44);
                        contentBuilder.AddAttribute(45, "ChildContent", (RenderFragment)(copyrightBuilder =>
                        {
                            // Markup content is emitted without encoding, so only fixed text
                            // belongs here.
                            copyrightBuilder.AddMarkupContent(46, "© Brasatra AG ");
                            // This uses the device's local clock and is re-read on each render, so
                            // the year changes without a reload.
                            copyrightBuilder.AddContent(47, DateTime.Now.Year);
                        }));
                        contentBuilder.CloseComponent();
                    }));
                    cardBuilder.CloseComponent();
                }));
                itemBuilder.CloseComponent();
            }));
            gridBuilder.CloseComponent();
        }));
        // This closes MudGrid. The div opened before it is closed next, in reverse order of
        // opening.
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// The awaited base call completes synchronously, so the menu data is set before the first
    /// render. An awaited call placed before the assignment would let the first render pass a null
    /// Data.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // The menu has a back button and no category entries. Its extras come from the default
        // set, built with the page's localizer and an empty collection.
        this.CategoryMenuData = new CategoryMenuData()
        {
            ShowBackButton = true,
            Entries = [],
            ExtraData = DefaultCategoryMenuExtra.CreateDefault(this.Localize, []),
        };

    }

    /// <summary>
    /// Only default extra keys are handled here. Keys of any other type are ignored.
    /// </summary>
    public void OnExtraSelected(object key)
    {
        // A null key or a key of any other type fails this pattern match, so the method returns
        // without doing anything.
        if (key is DefaultCategoryMenuExtra.DefaultExtraCategory defaultKey)
        {
            // The navigation manager and the flag are passed straight through; what is done with
            // the key is decided inside HandleDefault.
            DefaultCategoryMenuExtra.HandleDefault(defaultKey, Navigation, true);
        }
    }

}
