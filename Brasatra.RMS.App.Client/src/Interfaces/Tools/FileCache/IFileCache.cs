/*
 * Declares a file cache keyed by file name that checks for a file, opens it as a stream, writes a
 * stream asynchronously, or downloads a URL into the cache.
 */
using System.IO;
using System.Threading.Tasks;

namespace Brasatra.RMS.App.Client.Interfaces.Tools.FileCache
{
    public interface IFileCache
    {
        bool FileExists(string fileName);

        Stream OpenFile(string fileName);

        Task WriteFile(string fileName, Stream data);

        Task DownloadFileToCache(string sourceUrl, string fileName);
    }
}
