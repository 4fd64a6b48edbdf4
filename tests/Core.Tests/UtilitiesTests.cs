/*
 * Exercises the PeriodicTask and AsyncHelper helpers with real delays and threads. The periodic
 * test counts ticks, stops the task, checks that no tick arrives for 100 ms, then restarts it.
 * RunWithTimeout is checked with a finished task and with one that never finishes. RunSync runs on
 * a thread whose synchronization context drops every posted callback, so it returns only if its
 * work can finish without that context.
 */
using Brasatra.RMS.Utilities.TPL;

namespace Core.Tests;

public class UtilitiesTests
{
    [Fact]
    public async Task PeriodicTaskTicksStopsAndRestarts()
    {
        var ticks = 0;
        // The callback may run on other threads, so the count uses Interlocked and is read with
        // Volatile.
        await using var task = new PeriodicTask(TimeSpan.FromMilliseconds(20), _ => { Interlocked.Increment(ref ticks); return Task.CompletedTask; });
        async Task WaitForTicks(int count)
        {
            // Polls at most 250 times at 20 ms, about 5 s, before the assertion decides.
            for (var i = 0; i < 250 && Volatile.Read(ref ticks) < count; i++)
                await Task.Delay(20);
            Assert.True(ticks >= count);
        }

        await task.Start(true);
        await WaitForTicks(3);
        await task.Stop();
        // The count is captured after Stop; 100 ms is five periods, so any tick after stopping
        // would change it.
        var stopped = ticks;
        await Task.Delay(100);
        Assert.Equal(stopped, ticks);
        await task.Start(true);
        // After the restart the count must grow by at least two beyond its value at stop.
        await WaitForTicks(stopped + 2);
    }

    [Fact]
    public async Task RunWithTimeoutReportsBothOutcomes()
    {
        Assert.Equal((true, 7), await AsyncHelper.RunWithTimeout(Task.FromResult(7), TimeSpan.FromSeconds(1)));
        var never = new TaskCompletionSource<int>();
        // On timeout the result is false with the default value 0.
        Assert.Equal((false, 0), await AsyncHelper.RunWithTimeout(never.Task, TimeSpan.FromMilliseconds(50)));
    }

    [Fact]
    public void RunSyncDoesNotDeadlockOnASingleThreadedContext()
    {
        // A context that runs continuations only on the blocked thread, as a UI or renderer thread does.
        var result = 0;
        // A separate thread keeps the installed context away from the test runner's own thread.
        var thread = new Thread(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new BlockedThreadContext());
            result = AsyncHelper.RunSync(async () => { await Task.Delay(10); return 5; });
        });
        thread.Start();
        // The 5-second bound turns a hang into a failed assertion.
        Assert.True(thread.Join(TimeSpan.FromSeconds(5)));
        Assert.Equal(5, result);
    }

    private sealed class BlockedThreadContext : SynchronizationContext
    {
        /// <summary>
        /// Post discards the callback, so nothing posted to this context ever runs.
        /// </summary>
        public override void Post(SendOrPostCallback d, object? state) { }
    }
}
