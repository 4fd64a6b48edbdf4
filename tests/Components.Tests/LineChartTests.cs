/*
 * Renders LineChart with options given as a task, then checks the chart module call. Argument 1
 * must be the same options, with the same lines and limits. Argument 3 is the component's
 * DotNetObjectReference, which must be disposed once the component is disposed.
 */
using Brasatra.RMS.App.Lib.Charts;
using Microsoft.JSInterop;

namespace Components.Tests;

public class LineChartTests(AppFixture app) : AppTestContext(app)
{
    [Fact]
    public async Task HandsTheGivenLinesAndLimitsToTheScriptAndReleasesItsReferenceWhenDisposed()
    {
        // In loose mode the module import still has to be set up, so the chart's calls are
        // recorded against it.
        JSInterop.SetupModule("./_content/Brasatra.RMS.App.Lib.Charts/js/rms.chart.js");
        var options = new LineChartOptions
        {
            AlarmHigh = 30,
            WarnLow = 5,
            Lines = [new LineChartOptions.LineData { Name = "Temperature [°C]", Data = [[1_700_000_000_000, 21.5], [1_700_000_060_000, null]] }],
        };

        var chart = Render<LineChart>(p => p.Add(c => c.Options, Task.FromResult(options)));

        chart.WaitForAssertion(() => JSInterop.VerifyInvoke("rms_chart.linechart"));
        var drawn = Assert.IsType<LineChartOptions>(JSInterop.VerifyInvoke("rms_chart.linechart").Arguments[1]);
        Assert.Same(options.Lines, drawn.Lines);
        Assert.Equal((30, 5), (drawn.AlarmHigh, drawn.WarnLow));

        var self = Assert.IsType<DotNetObjectReference<LineChart>>(JSInterop.VerifyInvoke("rms_chart.linechart").Arguments[3]);
        await DisposeComponentsAsync();
        // A disposed DotNetObjectReference throws ObjectDisposedException on Value, which shows
        // the component released it.
        Assert.Throws<ObjectDisposedException>(() => self.Value);
    }
}
