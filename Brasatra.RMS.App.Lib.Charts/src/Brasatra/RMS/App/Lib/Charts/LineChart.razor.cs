/*
 * Draws a line chart by calling the browser function rms_chart.linechart with the container div,
 * the awaited caller options, the component's own toggle flags and a reference the script uses to
 * call back. The chart is drawn only after the first render has imported the module, and again
 * after any later render that follows a parameter change. Toolbox clicks and reload requests from
 * the script redraw at once. Viewport changes only update the icon-size flag, which the script
 * sees on the next draw.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Services;
namespace Brasatra.RMS.App.Lib.Charts
{
    /// <summary>
    /// Renders one div and hands drawing to the rms_chart script module; subscribes to viewport
    /// changes on first render and unsubscribes on dispose, where it also releases the module and
    /// its own reference handed to the script.
    /// </summary>
    public class LineChart : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// The script receives these flags on every draw; alarm zones start shown and toolbox icons
        /// start at normal size.
        /// </summary>
        private readonly LineChartOptionsInternal _optionsInternal = new()
        {
            ShowAlarmZones = true,
            BiggerToolboxIcons = false,
        };

        private bool _isReady;
        /// <summary>
        /// Starts true so the first draw after the import happens; OnParametersSet sets it again
        /// and RenderChartAsync clears it.
        /// </summary>
        private bool _forceRender = true;

        private DotNetObjectReference<LineChart>? _selfJsReference;
        private IJSObjectReference? _module;
        /// <summary>
        /// Marks this component's viewport subscription so that DisposeAsync removes this one only.
        /// </summary>
        private Guid _subscriberId = Guid.NewGuid();

        /// <summary>
        /// Being a task, the options can still be loading; each draw awaits it, so a slow task
        /// delays the draw.
        /// </summary>
        [Parameter] public required Task<LineChartOptions> Options { get; set; }
        [Parameter] public string Width { get; set; } = "100%";
        [Parameter] public string Height { get; set; } = "400px";

        [Parameter] public EventCallback ExportToCsvRequest { get; set; }

        [Inject]
        private IJSRuntime JsRuntime { get; set; } = null!;

        [Inject]
        private IBrowserViewportService BrowserViewportService { get; set; } = null!;

        private ElementReference ChartContainer { get; set; }

        [JSInvokable]
        public async Task ToolClickAlarmZones()
        {
            // Flips the flag and redraws, so a shown zone set becomes hidden and the other way
            // round.
            _optionsInternal.ShowAlarmZones = !_optionsInternal.ShowAlarmZones;
            await RenderChartAsync();
        }

        [JSInvokable]
        public async Task ToolClickExportToCsv()
        {
            await ExportToCsvRequest.InvokeAsync();
        }

        [JSInvokable]
        public async Task RequestReload()
        {
            await RenderChartAsync();
        }

        public async ValueTask DisposeAsync()
        {
            await BrowserViewportService.UnsubscribeAsync(_subscriberId);
            try
            {
                if (_module is not null)
                {
                    await _module.DisposeAsync();
                }
            }
            catch (JSDisconnectedException)
            {
                // The page is gone together with its script module.
            }
            _selfJsReference?.Dispose();
        }

        protected override void OnInitialized()
        {
            _selfJsReference = DotNetObjectReference.Create(this);
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // The subscription is made once per component instance, on the first render only.
                await BrowserViewportService.SubscribeAsync(_subscriberId, HandleResized, null, true);
            }

            if (firstRender && !_isReady)
            {
                // Guarded by both firstRender and _isReady, so the module is imported once.
                _module = await JsRuntime.InvokeAsync<IJSObjectReference>("import", "./_content/Brasatra.RMS.App.Lib.Charts/js/rms.chart.js");
                _isReady = true;
            }

            // Later renders redraw only if parameters changed since the last draw.
            if (_isReady && _forceRender)
            {
                await RenderChartAsync();
            }
        }

        protected override void OnParametersSet()
        {
            _forceRender = true;
        }

        private async Task RenderChartAsync()
        {
            await Task.Yield();
            // Cleared before the options are awaited, so a parameter change during that wait sets
            // it again and the next render draws once more.
            _forceRender = false;

            var options = await Options;
            await JsRuntime.InvokeVoidAsync("rms_chart.linechart", ChartContainer, options, _optionsInternal, _selfJsReference);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Width and Height go into the style unchanged, e.g. the defaults give
            // "width:100%;height:400px".
            builder.AddAttribute(1, "style", "width:" + Width + ";height:" + Height);
            builder.AddElementReferenceCapture(2, value => ChartContainer = value);
            builder.CloseElement();
        }

        void HandleResized(BrowserViewportEventArgs eventArgs)
        {
            // Xs and Sm give bigger icons; no redraw happens here.
            _optionsInternal.BiggerToolboxIcons = eventArgs.Breakpoint <= Breakpoint.Sm;
        }
    }
}
