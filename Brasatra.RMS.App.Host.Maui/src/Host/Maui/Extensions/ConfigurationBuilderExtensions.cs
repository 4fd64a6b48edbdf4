using System.Reflection;
using Microsoft.Extensions.Configuration;

namespace Brasatra.RMS.App.Host.Maui.Extensions;

public static class ConfigurationBuilderExtensions
{
    /// <summary>
    /// Adds the JSON file embedded in the assembly whose manifest resource name ends with fileName.
    /// </summary>
    public static IConfigurationBuilder AddJsonConfigurationFile(this IConfigurationBuilder builder, Assembly assembly, string fileName)
    {
        var resourceName = assembly.GetManifestResourceNames().Single(n => n.EndsWith(fileName, StringComparison.OrdinalIgnoreCase));
        return builder.AddJsonStream(assembly.GetManifestResourceStream(resourceName)!);
    }
}
