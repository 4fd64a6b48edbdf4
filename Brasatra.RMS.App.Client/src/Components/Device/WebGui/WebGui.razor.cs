/*
 * Renders a filled primary MudButton with a browser icon and a localized caption. Clicking it
 * reads the address of the single selected device from the injected view model and asks the
 * platform service to open that address over HTTP on port 80.
 */
using Brasatra.RMS.App.Client.ViewModel.Device;
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;
using Brasatra.RMS.App.Lib.Resources;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using MudBlazor;

namespace Brasatra.RMS.App.Client.Components.Device.WebGui;

/// <summary>
/// Button that opens the single selected device's web page in the platform browser.
/// </summary>
public class WebGui : ComponentBase
{
	const string OpenInBrowserIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 4H5c-1.11 0-2 .9-2 2v12c0 1.1.89 2 2 2h4v-2H5V8h14v10h-4v2h4c1.1 0 2-.9 2-2V6c0-1.1-.89-2-2-2zm-7 6l-4 4h3v6h2v-6h3l-4-4z\"/>";

	[Inject]
	IStringLocalizer<Lib.Resources.App>	Localize { get; set; } = null;

	[Inject]
	IDevicePlatformService			DevicePlatformService { get; set; } = null;

	[Inject]
	DevicesViewModel				ViewModel { get; set; } = null;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudButton>(0);
		builder.AddComponentParameter(1, "StartIcon", OpenInBrowserIcon);
		builder.AddComponentParameter(2, "Variant", Variant.Filled);
		builder.AddComponentParameter(3, "Color", Color.Primary);
		builder.AddComponentParameter(4, "Class", "button-left-aligned");
		// Passing this as the receiver makes the component re-render after the click is handled.
		builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenInBrowser));
		// The caption is a separate render fragment with its own builder, so its sequence numbers
		// start again at 0.
		builder.AddAttribute(6, "ChildContent", (RenderFragment)(contentBuilder =>
		{
			contentBuilder.AddContent(0, (string)Localize["Common.OpenInBrowser"]);
		}));
		builder.CloseComponent();
	}

	private void OpenInBrowser()
	{
		// Nothing is opened when no single device is selected or its address is empty or
		// whitespace.
		var address = ViewModel.SingleSelectedDevice?.Address;
		if (string.IsNullOrWhiteSpace(address))
		{
			return;
		}

		DevicePlatformService.OpenUrlInBrowser($"http://{address}:80");
	}
}
