/*
 * Holds a settable flag saying whether back presses should be ignored, and notifies subscribers
 * when one is.
 */
using Brasatra.RMS.App.Lib.DevicePlatformService.Interfaces;

namespace Brasatra.RMS.App.Lib.DevicePlatformService;

internal class BackPressInterceptor : IBackPressInterceptor
{
    public event EventHandler OnIgnoredBackpress;

    public bool ShouldIgnoreBackpress { get; set; }
    /// <summary>
    /// This does not read ShouldIgnoreBackpress; it always raises the event.
    /// </summary>
    public void BackpressIgnored()
    {
        OnIgnoredBackpress?.Invoke(this, EventArgs.Empty);
    }
}
