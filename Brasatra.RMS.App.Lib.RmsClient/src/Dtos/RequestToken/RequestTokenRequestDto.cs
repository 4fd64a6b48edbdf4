/*
 * Credentials and a request type, posted as JSON to the request-token endpoint.
 */
namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.RequestToken
{
    public class RequestTokenRequestDto
    {
        public string? CompanyName { get; set; }
        public string? Username { get; set; }
        public string? Password { get; set; }
        public string? RequestType { get; set; }
    }
}
