/*
 * Serves the /support route with the same kind of category menu as the settings page, followed by
 * a card holding an email field, a multi-line message field, a send button and a status line. The
 * two fields write directly into the injected SupportViewModel, and the button calls its
 * RequestSupport. The button's enabled state, the button's content and the status text are all
 * read from the view model on each render. Apart from the menu data, the page keeps no state of
 * its own and does not subscribe to view-model changes, so the display updates through the
 * re-renders that follow each event callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.Components.CategoryMenu;
using Brasatra.RMS.App.Client.ViewModel.Extras;
using Brasatra.RMS.App.Lib.Resources;

namespace Brasatra.RMS.App.Client.Pages.Extras;

[Route("/support")]
public class SupportPage : ComponentBase
{
	/// <summary>
	/// SVG child markup shown in the card header; SendIcon below is shown on the button while no
	/// send is in progress.
	/// </summary>
	private const string SupportIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M21,12.22C21,6.73,16.74,3,12,3c-4.69,0-9,3.65-9,9.28C2.4,12.62,2,13.26,2,14v2c0,1.1,0.9,2,2,2h1v-6.1 c0-3.87,3.13-7,7-7s7,3.13,7,7V19h-8v2h8c1.1,0,2-0.9,2-2v-1.22c0.59-0.31,1-0.92,1-1.64v-2.3C22,13.14,21.59,12.53,21,12.22z\"/><circle cx=\"9\" cy=\"13\" r=\"1\"/><circle cx=\"15\" cy=\"13\" r=\"1\"/><path d=\"M18,11.03C17.52,8.18,15.04,6,12.05,6c-3.03,0-6.29,2.51-6.03,6.45c2.47-1.01,4.33-3.21,4.86-5.89 C12.19,9.19,14.88,11,18,11.03z\"/></g></g>";

	private const string SendIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.1 0-1.99.9-1.99 2L2 18c0 1.1.9 2 2 2h16c1.1 0 2-.9 2-2V6c0-1.1-.9-2-2-2zm0 4l-8 5-8-5V6l8 5 8-5v2z\"/>";

	/// <summary>
	/// Injected rather than created here, so its lifetime and whether other components share it
	/// depend on its container registration; the page reads and writes its properties directly.
	/// </summary>
	[Inject]
	private SupportViewModel ViewModel { get; set; } = null!;

	[Inject]
	private NavigationManager Navigation { get; set; } = null!;

	[Inject]
	private IStringLocalizer<Lib.Resources.App> Localize { get; set; } = null!;

	#region Private fields and properties

	/// <summary>
	/// Built in OnInitializedAsync with no entries, leaving only the back button and the default
	/// extras.
	/// </summary>
	private CategoryMenuData CategoryMenuData = null!;

	#endregion

	#region Rendering

	/// <summary>
	/// Renders from the view model's current values each time. The two button branches use separate
	/// sequence ranges (61–69 and 70–76), so the diff treats the spinner and the icon as distinct
	/// frames when IsSending changes.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<Components.CategoryMenu.CategoryMenu>(0);
		builder.AddComponentParameter(1, "Data", CategoryMenuData);
		builder.AddComponentParameter(2, "OnExtraSelected", EventCallback.Factory.Create<object>(this, OnExtraSelected));
		builder.CloseComponent();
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
							stack.AddComponentParameter(27, "Icon", SupportIcon);
							stack.CloseComponent();
							stack.AddMarkupContent(28, "\r\n");
							stack.OpenComponent<MudText>(29);
							stack.AddComponentParameter(30, "Typo", Typo.h5);
							stack.AddComponentParameter(31, "Style", "color:var(--mud-palette-primary)");
							stack.AddAttribute(32, "ChildContent", (RenderFragment)(text => text.AddContent(33, Localize["Support.Title"].Value)));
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
						content.OpenComponent<MudTextField<string>>(38);
						content.AddComponentParameter(39, "Label", Localize["Support.Email"].Value);
						content.AddComponentParameter(40, "Variant", Variant.Outlined);
						// Not a declared parameter of the text field; it is passed on as an extra
						// attribute, which gives the field an identifier that does not depend on
						// its localized label.
						content.AddComponentParameter(41, "data-testid", "support-email");
						content.AddComponentParameter(42, "Value", ViewModel.SenderEmail);
						// Each change writes the new text into the view model. Because this page
						// is the callback's receiver, the page re-renders afterwards and
						// DisableSendButton is read again.
						content.AddComponentParameter(43, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ViewModel.SenderEmail = value));
						content.CloseComponent();
						content.AddMarkupContent(44, "\r\n");

						content.OpenComponent<MudTextField<string>>(45);
						content.AddComponentParameter(46, "Label", Localize["Support.Message"].Value);
						content.AddComponentParameter(47, "Variant", Variant.Outlined);
						// Setting Lines to 8 makes the field a multi-line text area instead of a
						// single-line input.
						content.AddComponentParameter(48, "Lines", 8);
						content.AddComponentParameter(49, "data-testid", "support-message");
						content.AddComponentParameter(50, "Value", ViewModel.Message);
						content.AddComponentParameter(51, "ValueChanged", EventCallback.Factory.Create<string>(this, value => ViewModel.Message = value));
						content.CloseComponent();
						content.AddMarkupContent(52, "\r\n");

						content.OpenComponent<MudButton>(53);
						content.AddComponentParameter(54, "Class", "mt-2");
						// Read only at render time; the button keeps the state seen by the last
						// render until the next render happens.
						content.AddComponentParameter(55, "Disabled", ViewModel.DisableSendButton);
						content.AddComponentParameter(56, "Variant", Variant.Filled);
						content.AddComponentParameter(57, "Color", Color.Primary);
						// If RequestSupport returns a task, the component renders once when the
						// handler first yields and again when it completes. That first render is
						// what lets the spinner branch below appear while IsSending is true.
						content.AddComponentParameter(58, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, ViewModel.RequestSupport));
						content.AddComponentParameter(59, "data-testid", "support-request");
						content.AddAttribute(60, "ChildContent", (RenderFragment)(button =>
						{
							// While sending, the button shows a small indeterminate spinner and
							// the sending text; the early return skips the icon and the submit
							// label.
							if (ViewModel.IsSending)
							{
								button.OpenComponent<MudProgressCircular>(61);
								button.AddComponentParameter(62, "Class", "ms-n1");
								button.AddComponentParameter(63, "Size", Size.Small);
								button.AddComponentParameter(64, "Indeterminate", true);
								button.CloseComponent();
								button.AddMarkupContent(65, "\r\n");
								button.OpenComponent<MudText>(66);
								button.AddComponentParameter(67, "Class", "ms-2");
								button.AddAttribute(68, "ChildContent", (RenderFragment)(text => text.AddContent(69, Localize["Support.Sending"].Value)));
								button.CloseComponent();
								return;
							}

							button.OpenComponent<MudIcon>(70);
							button.AddComponentParameter(71, "Class", "mr-1");
							button.AddComponentParameter(72, "Icon", SendIcon);
							button.CloseComponent();
							button.AddMarkupContent(73, "\r\n");
							button.OpenComponent<MudText>(74);
							button.AddAttribute(75, "ChildContent", (RenderFragment)(text => text.AddContent(76, Localize["Support.Submit"].Value)));
							button.CloseComponent();
						}));
						content.CloseComponent();
						content.AddMarkupContent(77, "\r\n");

						content.OpenComponent<MudText>(78);
						content.AddComponentParameter(79, "Color", Color.Primary);
						// Shows whatever StatusMessage holds at render time, so any text the view
						// model sets after a send appears on the next render.
						content.AddAttribute(80, "ChildContent", (RenderFragment)(status => status.AddContent(81, ViewModel.StatusMessage)));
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
	/// Only builds the menu data; the view model is not initialised here, so the fields start from
	/// whatever the injected view model already holds.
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
	}

	/// <summary>
	/// Reacts only to default extra categories; any other key matches no case and is ignored.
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
}
