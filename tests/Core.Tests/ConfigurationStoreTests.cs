/*
 * Round-trips an object through the configuration store resolved from a service collection. A
 * dictionary-backed secure storage is registered next to the store so the test can inspect what is
 * written there. The property marked SecretString must show up in that storage. A database file
 * named after the store's type must appear in the app data folder, which is first redirected to a
 * temp folder.
 */
using Brasatra.RMS.App.Lib.ConfigurationStore.Attributes;
using Brasatra.RMS.App.Lib.ConfigurationStore.Extensions;
using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;

namespace Core.Tests;

public class ConfigurationStoreTests
{
    public class Account
    {
        public string Name { get; set; } = "";
        /// <summary>
        /// The test expects this property's value to be found among the secure storage values after
        /// the write.
        /// </summary>
        [SecretString]
        public string? Password { get; set; }
    }

    [Fact]
    public async Task SavesAndLoadsAnEntryWithItsSecretInSecureStorage()
    {
        // Must run before the store is built and used, so that both the store and the file check
        // below see the temp folder.
        TestFileSystem.UseTempFolder();
        var secure = new MemorySecureStorage();
        var services = new ServiceCollection();
        services.AddConfigurationStore();
        // Added after AddConfigurationStore; with this container the last ISecureStorage
        // registration is the one resolved.
        services.AddSingleton<ISecureStorage>(secure);
        var store = services.BuildServiceProvider().GetRequiredService<IConfigurationStore>();

        await store.WriteConfigurationObject(new Account { Name = "lab", Password = "s3cret" });
        var loaded = await store.ReadConfigurationObject<Account>();

        // A write failure is reported through this flag, so it is checked before the loaded
        // values.
        Assert.False(store.HasWriteError);
        Assert.Equal("lab", loaded!.Name);
        Assert.Equal("s3cret", loaded.Password);
        Assert.Contains("s3cret", secure.Values.Values);
        Assert.True(File.Exists(Path.Combine(FileSystem.AppDataDirectory, "Brasatra.RMS.App.Lib.ConfigurationStore.ConfigurationStore.db")));
    }

    /// <summary>
    /// Keeps secrets in a public dictionary so the test can look for them; GetAsync yields null for
    /// a missing key.
    /// </summary>
    private sealed class MemorySecureStorage : ISecureStorage
    {
        public Dictionary<string, string> Values { get; } = new();
        public Task<string?> GetAsync(string key) => Task.FromResult(Values.TryGetValue(key, out var v) ? v : null);
        public Task SetAsync(string key, string value) { Values[key] = value; return Task.CompletedTask; }
        public bool Remove(string key) => Values.Remove(key);
        public void RemoveAll() => Values.Clear();
    }
}
