/*
 * Help page links. Each property starts with a built-in default, which stays when an instance is
 * new or when deserialized data leaves that property out.
 */
namespace Brasatra.RMS.App.Client.Tools.Firmware;

public class HelpPageLinks
{
    public string ZallelorHomeUrl { get; set; } = "https://www.parent-company.example/en-us/";
    public string ForumUrl { get; set; } = "https://service.vendor.example/forum";
    public string VideosUrl { get; set; } = "https://www.vendor.example/rms/video-tutorials-rms";
    public string ManualStandardUrl { get; set; } = "https://service.vendor.example/manual/";
    public string SupportUrl { get; set; } = "https://www.vendor.example/rms/contact-rms";
}
