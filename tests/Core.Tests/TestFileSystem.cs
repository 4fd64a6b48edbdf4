using System.Reflection;
using Microsoft.Maui.Storage;

namespace Core.Tests;

/// <summary>
/// Points MAUI's FileSystem (which throws on plain net10.0) at a temp folder, through its internal SetCurrent.
/// </summary>
internal sealed class TestFileSystem : IFileSystem
{
    private static readonly string Root = Path.Combine(Path.GetTempPath(), "rms-tests-" + Environment.ProcessId);

    public static void UseTempFolder()
    {
        Directory.CreateDirectory(Root);
        typeof(FileSystem).GetMethod("SetCurrent", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, [new TestFileSystem()]);
    }

    public string CacheDirectory => Root;
    public string AppDataDirectory => Root;
    public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);
    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
}
