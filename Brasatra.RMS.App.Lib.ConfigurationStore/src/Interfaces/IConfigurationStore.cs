/*
 * Reads and writes one configuration object per class. Error flags stay set until the next
 * successful operation, and writes raise a change event.
 */
namespace Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces
{
    public interface IConfigurationStore
    {
        bool HasReadError { get; set; }
        bool HasWriteError { get; set; }
        event EventHandler<Type> ConfigurationChanged;
        Task<T?> ReadConfigurationObject<T>(T? defaultIfNotFound = null) where T : class;
        Task WriteConfigurationObject<T>(T configurationObject) where T : class;
    }
}
