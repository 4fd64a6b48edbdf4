/*
 * Reply to a token request: the Token, the UserId, the RequestType and a Status string.
 */
namespace Brasatra.RMS.App.Lib.RmsClient.Dtos.RequestToken
{
    public class RequestTokenResponseDto
    {
        public int UserId { get; set; }
        public string? RequestType { get; set; }
        public string? Token { get; set; }
        public string? Status { get; set; }
    }
}
