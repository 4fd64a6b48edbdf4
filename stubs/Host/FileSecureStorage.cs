// Stand-in for MAUI Essentials' SecureStorage (the OS key store; throws on plain net10.0): the
// secrets are kept in a JSON file in the data folder.
using System.Text.Json;
using Microsoft.Maui.Storage;

namespace Brasatra.RMS.App.StandIn.Host;

public sealed class FileSecureStorage(string path) : ISecureStorage
{
    private readonly Lock _lock = new();

    public Task<string?> GetAsync(string key)
    {
        lock (_lock)
            return Task.FromResult(Read().GetValueOrDefault(key));
    }

    public Task SetAsync(string key, string value)
    {
        Change(values => values[key] = value);
        return Task.CompletedTask;
    }

    public bool Remove(string key)
    {
        var removed = false;
        Change(values => removed = values.Remove(key));
        return removed;
    }

    public void RemoveAll() => Change(values => values.Clear());

    private Dictionary<string, string?> Read() =>
        File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string?>>(File.ReadAllText(path))! : [];

    private void Change(Action<Dictionary<string, string?>> change)
    {
        lock (_lock)
        {
            var values = Read();
            change(values);
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }
}
