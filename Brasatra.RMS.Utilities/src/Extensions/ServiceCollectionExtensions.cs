using Microsoft.Extensions.DependencyInjection;

namespace Brasatra.RMS.Utilities.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers the system clock as the TimeProvider.
    /// </summary>
    public static IServiceCollection AddTimeProvider(this IServiceCollection services) =>
        services.AddSingleton(TimeProvider.System);
}
