/*
 * Declares a lookup that turns an image name, or a device name in small or large size, into a URL
 * string.
 */
namespace Brasatra.RMS.App.Client.Interfaces.Tools
{
    public interface IImageUrlLoader
    {
        string GetImageUrl(string image);

        string GetDeviceImageSmallUrl(string deviceName);

        string GetDeviceImageLargeUrl(string deviceName);
    }
}
