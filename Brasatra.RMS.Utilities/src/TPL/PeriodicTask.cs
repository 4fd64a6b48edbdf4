namespace Brasatra.RMS.Utilities.TPL;

/// <summary>
/// Calls a tick function every period until stopped. Ticks never overlap; the token handed to the
/// tick is cancelled on Stop and DisposeAsync. A stopped task can be started again.
/// </summary>
public sealed class PeriodicTask : IAsyncDisposable
{
    private readonly TimeSpan _period;
    private readonly Func<CancellationToken, Task> _tick;
    private readonly SemaphoreSlim _lock = new(1, 1);
    private CancellationTokenSource? _cts;
    private Task? _loop;

    public PeriodicTask(TimeSpan period, Func<CancellationToken, Task> tick)
    {
        _period = period;
        _tick = tick;
    }

    /// <summary>
    /// Starts the loop; a running loop is left as it is.
    /// </summary>
    public async Task Start(bool runImmediately)
    {
        await _lock.WaitAsync();
        try
        {
            if (_loop != null)
                return;
            _cts = new CancellationTokenSource();
            _loop = Run(runImmediately, _cts.Token);
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <summary>
    /// Cancels the loop and waits until a running tick has returned.
    /// </summary>
    public async Task Stop()
    {
        await _lock.WaitAsync();
        try
        {
            if (_loop == null)
                return;
            _cts!.Cancel();
            try
            {
                await _loop;
            }
            catch (OperationCanceledException)
            {
            }
            _cts.Dispose();
            _cts = null;
            _loop = null;
        }
        finally
        {
            _lock.Release();
        }
    }

    public async ValueTask DisposeAsync() => await Stop();

    private async Task Run(bool runImmediately, CancellationToken token)
    {
        await Task.Yield();
        using var timer = new PeriodicTimer(_period);
        if (runImmediately)
            await Tick(token);
        while (await timer.WaitForNextTickAsync(token))
            await Tick(token);
    }

    private async Task Tick(CancellationToken token)
    {
        try
        {
            await _tick(token);
        }
        catch (Exception) when (!token.IsCancellationRequested)
        {
            // A failing tick must not end the loop; the next period tries again.
        }
    }
}
