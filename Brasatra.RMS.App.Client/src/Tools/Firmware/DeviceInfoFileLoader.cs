/*
 * Fills a DeviceInfoFile from the configuration store, then refreshes it from a remote JSON file
 * and fetches firmware files into the file cache. RunSync is handed only the store-read task. The
 * server download and the firmware downloads run as an unawaited continuation, and they write into
 * the same instance after LoadDeviceInfoFile has returned. Callers can therefore see the stored
 * data first and the server data later. Each source's values are copied onto that single instance,
 * so the returned reference stays current.
 */
using Microsoft.Extensions.DependencyInjection;
using Brasatra.RMS.App.Client.Interfaces.Tools.FileCache;
using Brasatra.RMS.App.Lib.ConfigurationStore.Interfaces;
using Brasatra.RMS.Utilities.TPL;
using System.Net.Http.Json;

namespace Brasatra.RMS.App.Client.Tools.Firmware;

public static class DeviceInfoFileLoader
{
    public static DeviceInfoFile LoadDeviceInfoFile(
        IConfigurationStore store,
        RemoteSettingsUrls? remoteSettingsUrls,
        IServiceProvider serviceProvider,
        HttpClient? httpClient = null)
    {
        var deviceInfoFile = new DeviceInfoFile();

        AsyncHelper.RunSync(() =>
        {
            var loadTask = LoadFromStore(deviceInfoFile, store);
            // ExecuteSynchronously starts the download on the thread that finished the store read.
            // The task it returns is discarded, so failures after the catch in DownloadFromServer
            // go unobserved.
            loadTask.ContinueWith(_ => DownloadFromServer(deviceInfoFile, store, remoteSettingsUrls, serviceProvider, httpClient),
                                  TaskContinuationOptions.ExecuteSynchronously);
            return loadTask;
        });
        return deviceInfoFile;
    }

    private static async Task LoadFromStore(DeviceInfoFile deviceInfoFile, IConfigurationStore store)
    {
        // Copying the stored fields onto the existing object keeps the instance that the download
        // later updates.
        var fromStore = await store.ReadConfigurationObject<DeviceInfoFile?>(null);
        if (fromStore != null)
        {
            deviceInfoFile.Devices = fromStore.Devices;
            deviceInfoFile.FileVersion = fromStore.FileVersion;
            deviceInfoFile.HelpPageLinks = fromStore.HelpPageLinks;
        }
    }

    private static async Task DownloadFromServer(
        DeviceInfoFile deviceInfoFile,
        IConfigurationStore store,
        RemoteSettingsUrls? remoteSettingsUrls,
        IServiceProvider serviceProvider,
        HttpClient? httpClient)
    {
        // Any exception in fetching or storing is swallowed, which leaves the stored data in
        // place. The store is rewritten only when the server returns a non-null file.
        try
        {
            var url = remoteSettingsUrls?.DeviceFileUrl;
            var client = httpClient ?? new HttpClient();
            DeviceInfoFile? fromServer = await client.GetFromJsonAsync<DeviceInfoFile>(url);
            if (fromServer != null)
            {
                deviceInfoFile.Devices = fromServer.Devices;
                deviceInfoFile.FileVersion = fromServer.FileVersion;
                deviceInfoFile.HelpPageLinks = fromServer.HelpPageLinks;
                await store.WriteConfigurationObject(deviceInfoFile);
            }
        }
        catch (Exception)
        {
        }

        // Runs also when the server file could not be had, for the devices already stored.
        using var scope = serviceProvider.CreateScope();
        var fileCache = scope.ServiceProvider.GetRequiredService<IFileCache>();
        await DownloadFirmwareFiles(deviceInfoFile, fileCache);
    }

    private static async Task DownloadFirmwareFiles(DeviceInfoFile deviceInfoFile, IFileCache fileCache)
    {
        // A null Devices list, for example from JSON null, is treated as empty.
        foreach (var deviceInfo in deviceInfoFile?.Devices ?? new List<RmsDeviceInfo>())
        {
            // FileName serves as the download URL, and its last segment becomes the cached name,
            // e.g. "a/b/fw.bin" gives "fw.bin".
            var fileName = Path.GetFileName(deviceInfo.FileName);
            if (string.IsNullOrWhiteSpace(fileName))
            {
                continue;
            }

            var targetFileName = $"RMS-APP{Path.DirectorySeparatorChar}FIRMWARE{Path.DirectorySeparatorChar}{fileName}";
            // A file already in the cache under this name is never fetched again. A failed
            // download skips only that device.
            if (fileCache.FileExists(targetFileName))
            {
                continue;
            }

            try
            {
                await fileCache.DownloadFileToCache(deviceInfo.FileName, targetFileName);
            }
            catch
            {
                continue;
            }
        }
    }
}
