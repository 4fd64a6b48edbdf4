/*
 * Remote URLs for the device file and the support settings, bound from the "RemoteSettingsUrls"
 * configuration section. GetRequiredSection throws when that section is missing.
 */
using Microsoft.Extensions.Configuration;
using System.Diagnostics.CodeAnalysis;

namespace Brasatra.RMS.App.Client.Tools.Firmware;

[ExcludeFromCodeCoverage]
public class RemoteSettingsUrls
{
    public string DeviceFileUrl { get; set; } = string.Empty;
    public string SupportSettingsFileUrl { get; set; } = string.Empty;
    public static RemoteSettingsUrls LoadFromConfiguration(IConfiguration configuration)
    {
        return configuration.GetRequiredSection("RemoteSettingsUrls").Get<RemoteSettingsUrls>()!;
    }
}
