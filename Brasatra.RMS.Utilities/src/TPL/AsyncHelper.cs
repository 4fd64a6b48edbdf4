namespace Brasatra.RMS.Utilities.TPL;

/// <summary>
/// Runs asynchronous work from synchronous code.
/// </summary>
public static class AsyncHelper
{
    /// <summary>
    /// Runs the work on the thread pool and blocks until it is done, so a caller that holds a
    /// synchronization context (UI or Blazor renderer thread) cannot deadlock on its own continuation.
    /// </summary>
    public static void RunSync(Func<Task> func) => Task.Run(func).GetAwaiter().GetResult();

    /// <inheritdoc cref="RunSync(Func{Task})"/>
    public static T RunSync<T>(Func<Task<T>> func) => Task.Run(func).GetAwaiter().GetResult();

    /// <summary>
    /// Waits for the task at most <paramref name="timeout"/>; isCompleted is false and result the
    /// default when it did not finish in time.
    /// </summary>
    public static async Task<(bool isCompleted, T? result)> RunWithTimeout<T>(Task<T> task, TimeSpan timeout)
    {
        if (await Task.WhenAny(task, Task.Delay(timeout)) != task)
            return (false, default);
        return (true, await task);
    }
}
