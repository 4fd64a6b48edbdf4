// Stand-in for MAUI Essentials' platform FileSystem (throws on plain net10.0): app data and cache
// folders under one data folder, plugged in through MAUI's own internal FileSystem.SetCurrent.
using System.Reflection;
using Microsoft.Maui.Storage;

namespace Brasatra.RMS.App.StandIn.Host;

public sealed class FileSystemStandIn(string root) : IFileSystem
{
    public static void Use(string root)
    {
        Directory.CreateDirectory(Path.Combine(root, "cache"));
        typeof(FileSystem).GetMethod("SetCurrent", BindingFlags.NonPublic | BindingFlags.Static)!
            .Invoke(null, [new FileSystemStandIn(root)]);
    }

    public string CacheDirectory => Path.Combine(root, "cache");
    public string AppDataDirectory => root;
    public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);
    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
}
