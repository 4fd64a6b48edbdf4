/*
 * A Blazor component that runs a device search through its view model and lists what it finds. A
 * click on the button runs StartSearch, which resets state, sets SearchInProgress and awaits the
 * view model's search. It then holds the busy state for at least 800 ms and records whether
 * nothing was found. While the search runs, the view model raises DeviceFound. The handler adds
 * devices not yet seen by serial and asks for a re-render. The DeviceFound subscription is made in
 * OnInitialized and removed in Dispose.
 */
using System.Collections.Concurrent;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;
using Brasatra.RMS.App.Client.Components.Base;
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Client.ViewModel.Device.Search.Base;
using Brasatra.RMS.App.Client.ViewModel.Extras;

namespace Brasatra.RMS.App.Client.Components.Device.Search.Base
{
	/// <summary>
	/// TSearchParameter is constrained to a class so that null can be passed when no
	/// GetSearchParameter is supplied.
	/// </summary>
	public class BaseSearchComponent<TSearchParameter, TSearchViewModel>
		: BaseViewModelComponent<TSearchViewModel> where TSearchParameter : class
		where TSearchViewModel : BaseSearchViewModel<TSearchParameter>
	{
		/// <summary>
		/// Only added to inside the lock in DeviceFound, so the duplicate check and the add happen
		/// as one step.
		/// </summary>
		private readonly ConcurrentBag<DeviceViewModel> _foundDevices = new();
		/// <summary>
		/// Set to false when a search starts and computed when it ends. It chooses between the
		/// warning alert and the spacer.
		/// </summary>
		private bool _nothingFound;

		/// <summary>
		/// Clear the found devices before a new search is started
		/// </summary>
		[Parameter]
		public bool ClearBeforeSearch { get; set; } = true;

		[Parameter]
		public required string SearchButtonText { get; set; }

		[Parameter]
		public required string SearchButtonIcon { get; set; }

		/// <summary>
		/// Rendered under the button row, with the view model as its context.
		/// </summary>
		[Parameter]
		public RenderFragment<TSearchViewModel>? ExtraContent { get; set; }

		/// <summary>
		/// When empty, no help link is rendered; otherwise the link points to
		/// searchhelppage/{HelpCategory}.
		/// </summary>
		[Parameter]
		public string HelpCategory { get; set; } = string.Empty;

		[Inject]
		private SwipeAreaViewModel SwipeAreaViewModel { get; set; } = null!;

		[Inject]
		private IStringLocalizer<Lib.Resources.App> Localize { get; set; } = null!;

		/// <summary>
		/// Invoked once at the start of every search.
		/// </summary>
		[Parameter]
		public Func<TSearchParameter>? GetSearchParameter { get; set; }

		/// <summary>
		/// Unsubscribing keeps the view model from calling back into a disposed component.
		/// </summary>
		public override void Dispose()
		{
			ViewModel.DeviceFound -= DeviceFound;
			base.Dispose();
		}

		protected override void OnInitialized()
		{
			base.OnInitialized();
			ViewModel.DeviceFound += DeviceFound;
		}

		/// <summary>
		/// Only SearchInProgress triggers a re-render here. InvokeAsync moves the render onto the
		/// renderer's context, and the task is not awaited.
		/// </summary>
		protected override Task HandlePropertyChanged(string name)
		{
			if (name == nameof(BaseSearchViewModel<TSearchParameter>.SearchInProgress))
			{
				_ = InvokeAsync(StateHasChanged);
			}
			return Task.CompletedTask;
		}

		private async Task StartSearch()
		{
			_nothingFound = false;
			// When ClearBeforeSearch is false, earlier results stay, so "nothing found" appears
			// only if the list is still empty after this search.
			if (ClearBeforeSearch)
			{
				_foundDevices.Clear();
			}
			// For example, a search that takes 300 ms waits another 500 ms, so the spinner shows
			// for 800 ms in total. A search of 1200 ms adds no delay.
			DateTime startTime = DateTime.Now;
			ViewModel.SearchInProgress = true;
			await ViewModel.StartSearch(GetSearchParameter is null
				? null
				: GetSearchParameter.Invoke());
			TimeSpan elapsed = DateTime.Now - startTime;
			if (elapsed.TotalMilliseconds < 800)
			{
				await Task.Delay(800 - (int)elapsed.TotalMilliseconds);
			}
			ViewModel.SearchInProgress = false;
			// The click's EventCallback re-renders once StartSearch completes, and that render
			// shows this flag.
			_nothingFound = _foundDevices.Count == 0;
		}

		private void DeviceFound(object? sender, DeviceViewModel device)
		{
			lock (_foundDevices)
			{
				// A duplicate returns before the render request, so it causes no re-render.
				if (_foundDevices.Any(d => d.Serial == device.Serial))
				{
					// Don't add duplicate devices
					return;
				}
				_foundDevices.Add(device);
			}
			_ = InvokeAsync(StateHasChanged);
		}

		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudPaper>(0);
			builder.AddComponentParameter(1, "Style", "max-width:500px");
			builder.AddComponentParameter(2, "Class", "pa-2 ma-0");
			builder.AddComponentParameter(3, "Elevation", 3);
			builder.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildSearchPanel);
			builder.CloseComponent();
			// The result list is rendered only once at least one device has been collected.
			if (_foundDevices.Count > 0)
			{
				builder.AddMarkupContent(5, "<div style=\"height:1.0em\"></div>");
				builder.OpenComponent<SearchResultList<TSearchParameter>>(6);
				builder.AddComponentParameter(7, "Entries", _foundDevices);
				builder.AddComponentParameter(8, "AddDeviceRequest", EventCallback.Factory.Create<DeviceViewModel>(this, ViewModel.AddDevice));
				// Unlike AddDevice, which goes straight to the view model, network configuration
				// is wrapped so a successful one restarts the search.
				builder.AddComponentParameter(9, "ConfigNetworkRequest", EventCallback.Factory.Create<DeviceViewModel>(this, ConfigNetworkAndRestartSearch));
				builder.AddComponentParameter(10, "SerialAlreadyAddedFunc", new Func<int, bool>(ViewModel.SerialAlreadyAdded));
				builder.CloseComponent();
			}
		}

		private void BuildSearchPanel(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudStack>(0);
			builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(content =>
			{
				content.OpenComponent<MudStack>(0);
				content.AddComponentParameter(1, "Row", true);
				content.AddComponentParameter(2, "AlignItems", AlignItems.Center);
				content.AddComponentParameter(3, "Justify", Justify.Center);
				content.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildSearchRow);
				content.CloseComponent();

				if (ExtraContent != null)
				{
					content.AddContent(5, ExtraContent(ViewModel));
				}

				if (_nothingFound)
				{
					content.OpenComponent<MudAlert>(6);
					content.AddComponentParameter(7, "Severity", Severity.Warning);
					content.AddComponentParameter(8, "Style", "width:100%");
					content.AddComponentParameter(9, "ChildContent", (RenderFragment)(alert => alert.AddContent(0, Localize["Common.NothingFound"].Value)));
					content.CloseComponent();
				}
				else
				{
					content.AddMarkupContent(10, "<div style=\"height:24px\"></div>");
				}
			}));
			builder.CloseComponent();
		}

		private void BuildSearchRow(RenderTreeBuilder builder)
		{
			builder.OpenComponent<MudButton>(0);
			builder.AddComponentParameter(1, "data-testid", "start-search");
			builder.AddComponentParameter(2, "Style", "width:100%");
			// Disabling the button while searching prevents a second click from starting an
			// overlapping StartSearch.
			builder.AddComponentParameter(3, "Disabled", ViewModel.SearchInProgress);
			builder.AddComponentParameter(4, "Variant", Variant.Filled);
			builder.AddComponentParameter(5, "Color", Color.Info);
			builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, StartSearch));
			builder.AddComponentParameter(7, "ChildContent", (RenderFragment)BuildSearchButtonContent);
			builder.CloseComponent();
			if (!string.IsNullOrEmpty(HelpCategory))
			{
				builder.OpenComponent<MudLink>(8);
				builder.AddComponentParameter(9, "Href", $"searchhelppage/{HelpCategory}");
				builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(link =>
				{
					link.OpenComponent<MudIconButton>(0);
					link.AddComponentParameter(1, "Icon", Icons.Material.Outlined.Help);
					link.AddComponentParameter(2, "Color", Color.Info);
					link.AddComponentParameter(3, "Size", Size.Medium);
					link.AddComponentParameter(4, "Style", "padding:0");
					link.AddComponentParameter(5, "aria-label", "help");
					link.CloseComponent();
				}));
				builder.CloseComponent();
			}
		}

		private void BuildSearchButtonContent(RenderTreeBuilder builder)
		{
			// While searching, a spinner and the localized "searching" text are shown. Otherwise
			// the configured icon and button text are shown.
			if (ViewModel.SearchInProgress)
			{
				builder.OpenComponent<MudProgressCircular>(0);
				builder.AddComponentParameter(1, "Class", "ms-n1");
				builder.AddComponentParameter(2, "Size", Size.Small);
				builder.AddComponentParameter(3, "Indeterminate", true);
				builder.CloseComponent();
				builder.OpenComponent<MudText>(4);
				builder.AddComponentParameter(5, "Class", "ms-2");
				builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, Localize["Common.Searching"].Value)));
				builder.CloseComponent();
			}
			else
			{
				builder.OpenComponent<MudIcon>(7);
				builder.AddComponentParameter(8, "Icon", SearchButtonIcon);
				builder.CloseComponent();
				builder.OpenComponent<MudText>(9);
				builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(text => text.AddContent(0, SearchButtonText)));
				builder.CloseComponent();
			}
		}

		protected override async Task OnAfterRenderAsync(bool firstRender)
		{
			await base.OnAfterRenderAsync(firstRender);
			// Runs after every render, not just the first.
			SwipeAreaViewModel.EnableSwipe();
		}

		private async Task ConfigNetworkAndRestartSearch(DeviceViewModel device)
		{
			// When ConfigNetwork returns false, no new search starts and the current list stays.
			if (await ViewModel.ConfigNetwork(device))
			{
				await StartSearch();
			}
		}
	}
}
