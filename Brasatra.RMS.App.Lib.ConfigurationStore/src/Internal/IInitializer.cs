namespace Brasatra.RMS.App.Lib.ConfigurationStore.Internal;

/// <summary>
/// Marks the initializer that creates the store's table before the store is used.
/// </summary>
public interface IInitializer
{
}
