/*
 * Serves the /settings route: a category menu with a back button and default extra entries sits
 * above a card whose body passes the view model's property list to PropertyView. Initialisation
 * builds the menu data, then calls ViewModel.Init and shows a snackbar if the view model reports a
 * database error. Every view-model property change causes a re-render, and asynchronous disposal
 * saves the view model before the synchronous Dispose runs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.Components.CategoryMenu;
using Brasatra.RMS.App.Client.Components.Base;
using Brasatra.RMS.App.Client.Components.Properties;
using Brasatra.RMS.App.Client.ViewModel.Extras.Settings;
using Brasatra.RMS.App.Lib.Resources;

namespace Brasatra.RMS.App.Client.Pages.Extras;

[Route("/settings")]
public class SettingsDataPage : BaseViewModelComponent<SettingsDataViewModel>, IAsyncDisposable
{
	/// <summary>
	/// SVG child markup rather than a whole svg element; MudIcon renders it inside its own svg
	/// wrapper as the card header icon.
	/// </summary>
	private const string SettingsIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M19.43 12.98c.04-.32.07-.64.07-.98 0-.34-.03-.66-.07-.98l2.11-1.65c.19-.15.24-.42.12-.64l-2-3.46c-.09-.16-.26-.25-.44-.25-.06 0-.12.01-.17.03l-2.49 1c-.52-.4-1.08-.73-1.69-.98l-.38-2.65C14.46 2.18 14.25 2 14 2h-4c-.25 0-.46.18-.49.42l-.38 2.65c-.61.25-1.17.59-1.69.98l-2.49-1c-.06-.02-.12-.03-.18-.03-.17 0-.34.09-.43.25l-2 3.46c-.13.22-.07.49.12.64l2.11 1.65c-.04.32-.07.65-.07.98 0 .33.03.66.07.98l-2.11 1.65c-.19.15-.24.42-.12.64l2 3.46c.09.16.26.25.44.25.06 0 .12-.01.17-.03l2.49-1c.52.4 1.08.73 1.69.98l.38 2.65c.03.24.24.42.49.42h4c.25 0 .46-.18.49-.42l.38-2.65c.61-.25 1.17-.59 1.69-.98l2.49 1c.06.02.12.03.18.03.17 0 .34-.09.43-.25l2-3.46c.12-.22.07-.49-.12-.64l-2.11-1.65zm-1.98-1.71c.04.31.05.52.05.73 0 .21-.02.43-.05.73l-.14 1.13.89.7 1.08.84-.7 1.21-1.27-.51-1.04-.42-.9.68c-.43.32-.84.56-1.25.73l-1.06.43-.16 1.13-.2 1.35h-1.4l-.19-1.35-.16-1.13-1.06-.43c-.43-.18-.83-.41-1.23-.71l-.91-.7-1.06.43-1.27.51-.7-1.21 1.08-.84.89-.7-.14-1.13c-.03-.31-.05-.54-.05-.74s.02-.43.05-.73l.14-1.13-.89-.7-1.08-.84.7-1.21 1.27.51 1.04.42.9-.68c.43-.32.84-.56 1.25-.73l1.06-.43.16-1.13.2-1.35h1.39l.19 1.35.16 1.13 1.06.43c.43.18.83.41 1.23.71l.91.7 1.06-.43 1.27-.51.7 1.21-1.07.85-.89.7.14 1.13zM12 8c-2.21 0-4 1.79-4 4s1.79 4 4 4 4-1.79 4-4-1.79-4-4-4zm0 6c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2z\"/>";

	[Inject]
	private ISnackbar Snackbar { get; set; } = null!;

	[Inject]
	private NavigationManager Navigation { get; set; } = null!;

	[Inject]
	private IStringLocalizer<Lib.Resources.App> Localize { get; set; } = null!;

	#region Private fields and properties

	/// <summary>
	/// Built in OnInitializedAsync and passed as the menu's Data on each render; its entry list is
	/// empty, so the menu offers only the back button and the default extras.
	/// </summary>
	private CategoryMenuData CategoryMenuData = null!;

	#endregion

	#region Rendering

	/// <summary>
	/// The tree is built by hand with constant sequence numbers. Each number marks one source
	/// position, and the renderer's diff matches frames between renders by these numbers, so a new
	/// node needs a new literal number rather than a reused or computed one.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<Components.CategoryMenu.CategoryMenu>(0);
		builder.AddComponentParameter(1, "Data", CategoryMenuData);
		// The page is the callback's receiver, so the page re-renders after OnExtraSelected
		// returns.
		builder.AddComponentParameter(2, "OnExtraSelected", EventCallback.Factory.Create<object>(this, OnExtraSelected));
		builder.CloseComponent();
		// Literal whitespace between the menu and the page body, emitted as markup rather than as
		// a component.
		builder.AddMarkupContent(3, "\r\n\r\n");

		builder.OpenElement(4, "div");
		builder.AddAttribute(5, "class", "pa-4");
		builder.AddAttribute(6, "style", "background-color:var(--mud-palette-background)");

		builder.OpenComponent<MudGrid>(7);
		builder.AddComponentParameter(8, "Spacing", 2);
		builder.AddComponentParameter(9, "Justify", Justify.FlexStart);
		builder.AddAttribute(10, "ChildContent", (RenderFragment)(grid =>
		{
			grid.OpenComponent<MudItem>(11);
			// MudBlazor's grid has twelve columns, so the card is full width on extra-small
			// screens, 8 of 12 (two thirds) on medium and large screens, and 6 of 12 (half) on
			// extra-large screens.
			grid.AddComponentParameter(12, "xs", 12);
			grid.AddComponentParameter(13, "md", 8);
			grid.AddComponentParameter(14, "lg", 8);
			grid.AddComponentParameter(15, "xl", 6);
			grid.AddAttribute(16, "ChildContent", (RenderFragment)(item =>
			{
				item.OpenComponent<MudCard>(17);
				item.AddComponentParameter(18, "Style", "min-height:400px;");
				item.AddAttribute(19, "ChildContent", (RenderFragment)(card =>
				{
					card.OpenComponent<MudCardHeader>(20);
					card.AddAttribute(21, "CardHeaderContent", (RenderFragment)(header =>
					{
						header.OpenComponent<MudStack>(22);
						header.AddComponentParameter(23, "Row", true);
						header.AddComponentParameter(24, "AlignItems", AlignItems.Center);
						header.AddAttribute(25, "ChildContent", (RenderFragment)(stack =>
						{
							stack.OpenComponent<MudIcon>(26);
							stack.AddComponentParameter(27, "Icon", SettingsIcon);
							stack.CloseComponent();
							stack.AddMarkupContent(28, "\r\n");
							stack.OpenComponent<MudText>(29);
							stack.AddComponentParameter(30, "Typo", Typo.h5);
							stack.AddComponentParameter(31, "Style", "color:var(--mud-palette-primary)");
							stack.AddAttribute(32, "ChildContent", (RenderFragment)(text => text.AddContent(33, Localize["Common.Settings"].Value)));
							stack.CloseComponent();
						}));
						header.CloseComponent();
					}));
					card.CloseComponent();
					card.AddMarkupContent(34, "\r\n");

					card.OpenComponent<MudCardContent>(35);
					card.AddComponentParameter(36, "Class", "pt-2");
					card.AddAttribute(37, "ChildContent", (RenderFragment)(content =>
					{
						content.OpenComponent<PropertyView>(38);
						// Read on every render, so a re-render triggered by HandlePropertyChanged
						// shows the view model's current properties.
						content.AddComponentParameter(39, "Properties", ViewModel.Properties);
						content.AddComponentParameter(40, "MultiExpansion", true);
						content.CloseComponent();
					}));
					card.CloseComponent();
				}));
				item.CloseComponent();
			}));
			grid.CloseComponent();
		}));
		builder.CloseComponent();

		builder.CloseElement();
	}

	#endregion

	#region Overridden methods

	/// <summary>
	/// Base initialisation is awaited first, then the menu data is built, and only then does
	/// ViewModel.Init run, so HasDbError is read after Init has finished.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		await base.OnInitializedAsync();
		CategoryMenuData = new CategoryMenuData
		{
			ShowBackButton = true,
			Entries = [],
			ExtraData = DefaultCategoryMenuExtra.CreateDefault(Localize)
		};

		ViewModel.Init();

		// Only reports the error; the page still renders the property view with whatever the view
		// model holds.
		if (ViewModel.HasDbError) Snackbar.Add(Localize["Common.DbAccessError"], Severity.Error);
	}

	/// <summary>
	/// Only default extra categories are handled; any other key matches no case and is ignored.
	/// </summary>
	public void OnExtraSelected(object key)
	{
		switch (key)
		{
			case DefaultCategoryMenuExtra.DefaultExtraCategory category:
				DefaultCategoryMenuExtra.HandleDefault(category, Navigation, true);
				break;
		}
	}

	#endregion

	#region View model changes
	/// <summary>
	/// Ignores the property name and re-renders the whole page. InvokeAsync runs StateHasChanged on
	/// the renderer's dispatcher, so the notification can come from outside the renderer's context.
	/// </summary>
	protected override Task HandlePropertyChanged(string name)
	{
		InvokeAsync(StateHasChanged);
		return Task.CompletedTask;
	}

	#endregion

	#region Disposable implementation

	/// <summary>
	/// Save is awaited before Dispose is called, so it runs while the view model is still in place;
	/// the null check skips saving when no view model was assigned.
	/// </summary>
	public async ValueTask DisposeAsync()
	{
		if (ViewModel != null) await ViewModel.Save();
		Dispose();
	}

	#endregion
}
