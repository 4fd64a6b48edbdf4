/*
 * Checks that the localizer registered by AddLocalizationAndResources gives the invariant text for
 * Common.Cancel and the German text under de-DE. The current UI culture is switched before each
 * lookup and restored in finally, so later code on the same thread keeps the culture it had.
 */
using System.Globalization;
using Brasatra.RMS.App.Lib.Resources;
using Brasatra.RMS.App.Lib.Resources.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;

namespace Resources.Tests;

public class LocalizationTests
{
    [Fact]
    public void AppLocalizer_ResolvesNeutralAndGermanTexts()
    {
        var services = new ServiceCollection();
        services.AddLogging();
        services.AddLocalizationAndResources();
        using var provider = services.BuildServiceProvider();
        using var scope = provider.CreateScope();
        var localizer = scope.ServiceProvider.GetRequiredService<IStringLocalizer<App>>();
        CultureInfo original = CultureInfo.CurrentUICulture;
        try
        {
            CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
            LocalizedString neutral = localizer["Common.Cancel"];
            // ResourceNotFound is false only when the key was found, rather than the key being
            // returned as its own value.
            Assert.False(neutral.ResourceNotFound);
            Assert.Equal("Cancel", neutral.Value);

            CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
            Assert.Equal("Abbrechen", localizer["Common.Cancel"].Value);
        }
        finally
        {
            CultureInfo.CurrentUICulture = original;
        }
    }
}
