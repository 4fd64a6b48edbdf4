using MudBlazor;
using MudBlazor.Services;

namespace Brasatra.RMS.App.Client.Extensions
{
    /// <summary>
    /// Extensions methods for setup the MudBlazor components
    /// </summary>
    public static class MudServicesConfigurationExtensions
    {
        /// <summary>
        /// Configure MudBlazor.
        /// Sets the transition and visibility durations of the snackbar.
        /// </summary>
        /// <param name="configuration">Configuration parameter.</param>
        public static void ConfigureRmsApp(this MudServicesConfiguration configuration)
        {
            // Durations are in milliseconds: 100 ms to fade a snackbar in, 400 ms to fade it out,
            // and 5000 ms, that is 5 s, of visible time.
            configuration.SnackbarConfiguration.ShowTransitionDuration = 100;
            configuration.SnackbarConfiguration.HideTransitionDuration = 400;
            configuration.SnackbarConfiguration.VisibleStateDuration = 5000;
        }
    }
}
